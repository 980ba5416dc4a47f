/*
 * Promotion payload types. PromotionDataBase holds the fields every promotion shares, and its
 * static map tells PromotionInfoConverter which subtype to deserialize for each GamePromotion. The
 * subclasses add per-promotion fields. MultiplyXpData derives its display text from the
 * multiplier, and PromotionExtension checks the LevelBlast level rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRITEVEX.Shared.API.Model.Lobby.Promotions.Converters;

namespace BRITEVEX.Shared.API.Model.Lobby.Promotions
{
    public abstract class PromotionDataBase
    {
        /// <summary>
        /// The raw comma-separated string from the server; the converter splits it into Indicators.
        /// </summary>
        public string promotionIndicators;
        public double multiplier;
        public List<string> Indicators;

        /// <summary>
        /// Returns false while Indicators is null, meaning the string was empty or the converter
        /// did not run. The match is exact and case-sensitive.
        /// </summary>
        public bool HasIndicator(string indicator)
        {
            return Indicators != null && Indicators.Contains(indicator);
        }

        protected PromotionDataBase()
        {
        }

        /// <summary>
        /// Only ids listed here get a data object. Several ids share DefaultPromotionData, which
        /// adds nothing to the base fields.
        /// </summary>
        public static readonly Dictionary<GamePromotion, Type> PromotiosDataTypes = new Dictionary
            <GamePromotion, Type>
        {
            {GamePromotion.MultiplyXp, typeof (MultiplyXpData)},
            {GamePromotion.LevelBlast, typeof (LevelBlastData)},
            {GamePromotion.DoubleBoom, typeof (DoubleBoomData)},
            {GamePromotion.PiggyMoreCoins, typeof (PiggyMoreCoinsData)},
            {GamePromotion.PiggySeed, typeof (PiggySeedData)},
            {GamePromotion.HeroWidget, typeof (HeroWidgetData)},
            {GamePromotion.MultiplySr, typeof (MultiplySrData)},
            {GamePromotion.MultiplySp, typeof (DefaultPromotionData)},
            {GamePromotion.HigherMaxBet, typeof (DefaultPromotionData)},
            {GamePromotion.TurboSpecialBonus, typeof (DefaultPromotionData)},
            {GamePromotion.DoubleWhiteWedges, typeof (DefaultPromotionData)},
            {GamePromotion.TwoWhiteWedges, typeof (DefaultPromotionData)}
        };
    }

    public class DefaultPromotionData : PromotionDataBase
    {
    }

    public class MultiplySrData : PromotionDataBase
    {
        public long minLevelInRange;
        public long maxLevelInRange;
    }

    public class MultiplyXpData : PromotionDataBase
    {
        public bool IsNewMultiplierXp { get; set; }

        /// <summary>
        /// Uses RealMultiplier: 2 gives "DOUBLE", 3 gives "TRIPLE", and any other value n gives
        /// "nX", so 4 gives "4X".
        /// </summary>
        public string Label
        {
            get
            {
                switch (RealMultiplier)
                {
                    case 2:
                        return "DOUBLE";
                    case 3:
                        return "TRIPLE";
                    default:
                        return $"{RealMultiplier}X";
                }
            }
        }

        public string Description
        {
            get { return $"X{RealMultiplier} Experience Points with every spin!"; }
        }

        /// <summary>
        /// When IsNewMultiplierXp is true, the multiplier is used as-is after truncation, so 2.9
        /// becomes 2. When it is false, 4 maps to 2, 5 and 6 map to 3, and any other value passes
        /// through, so a multiplier of 5 shows as "TRIPLE".
        /// </summary>
        private int RealMultiplier
        {
            get
            {
                if (IsNewMultiplierXp)
                {
                    return (int) multiplier;
                }

                switch ((int) multiplier)
                {
                    case 2:
                    case 4:
                        return 2;
                    case 3:
                    case 5:
                    case 6:
                        return 3;
                    default:
                        return (int) multiplier;
                }
            }
        }
    }

    public class LevelBlastData : PromotionDataBase
    {
        public int minLevelInRange;
        public int maxLevelInRange;
        public int level;
        public string label;
    }

    public class DoubleBoomData : PromotionDataBase
    {
        public int minLevelInRange;
        public int maxLevelInRange;
        public bool isEven;
        public string label;
    }

    public class PiggyMoreCoinsData : PromotionDataBase
    {
        public double coinsPercentage;
    }

    public class PiggySeedData : PromotionDataBase
    {
        /// <summary>
        /// This hides the base multiplier. Code that reads the object through a PromotionDataBase
        /// reference sees the base field, not this one.
        /// </summary>
        new public double multiplier;
    }

    public class HeroWidgetData : PromotionDataBase
    {
        public string title;
        public HeroWidgetEntity[] list;
    }

    public class HeroWidgetEntity
    {
        public string image;
        public string firstLine;
        public string secondLine;
    }

    public static class PromotionExtension
    {
        /// <summary>
        /// Compares the last decimal digit of the level with data.level. For level 37 the last
        /// character is "7", so this is true only when data.level is 7. Data that is null or not
        /// LevelBlastData gives false.
        /// </summary>
        public static bool IsLevelBlastCondition(this PromotionInfo promotion, long level)
        {
            var data = promotion.data as LevelBlastData;
            if (data != null)
            {
                var conditionLevel = data.level;
                return int.Parse(level.ToString().Substring(level.ToString().Length - 1, 1)) == conditionLevel;
            }

            return false;
        }
    }
}
