namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    public class CasinoObjectType
    {
        /// <summary>
        /// Maps room ids 1, 2 and 3 to fixed lowercase keys. For example, 2 gives "ballys".
        /// </summary>
        public static string GetObjectType(int roomId)
        {
            var result = string.Empty;
            // Any other id, including 0 or a negative value, matches no case and returns an empty
            // string instead of throwing, so callers must handle that result.
            switch (roomId)
            {
                case 1: 
                {
                        result = "flamingo";
                        break;
                    }
                case 2:
                    {
                        result = "ballys";
                        break;
                    }
                case 3:
                    {
                        result = "rio";
                        break;
                    }
            }

            return result;
        }
    }
    
    /// <summary>
    ///  GoldenSpinSharing
    /// </summary>
    public class GoldenSpinSharing: SharingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoldenSpinSharing"/> class.
        /// </summary>
        /// <param name="bonusAmount">The bonus amount</param>
        public GoldenSpinSharing(double bonusAmount)
        {
            // The amount is kept as given, with no range check.
            this.BonusAmount = bonusAmount;
        }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            get
            {
                return SharingEvent.RespinMegaBonus;
            }
        }

        /// <summary>
        /// Gets the bonus amount
        /// </summary>
        public double BonusAmount { get; private set; }
    }
}
