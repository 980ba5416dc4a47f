/*
 * Holds the logged-in player's state for one server session: user info, balance, experience, piggy
 * bank, feature set, promotions, games repository, in-app messages and a general property bag.
 * Server data arrives through SetUser, SetFeatures or UpdateFeatures, SetPromotions, SetGames and
 * SetInApps. The balance, experience and piggy-bank setters raise change events only when the
 * value moves by more than Tolerance. SetPromotions raises PromotionsChanged, which recomputes the
 * piggy-bank multiplier used by the Multiplyed properties. ExperiencePercents, AddExperience and
 * UpdateBonus read UserInfo or Features directly, so SetUser and SetFeatures must run before them.
 * Dispose releases the games repository.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Communicator.Core;
using Evtero;
using Evtero.Ext;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Server;
using BRITEVEX.Shared.Server.Model;
using SF.Common.SocialNetwork;
using XLog;

namespace BRITEVEX.Shared.Common.Model
{
    public class GameSession : IDisposable
    {
        #region Fields and inner types

        private static readonly Logger Log = LogManager.Default.GetLogger("GameSession");

        public delegate GameSession Factory(ServerSession session, LoginMode loginMode, bool isNewVersionAvailable);

        public event Action BalanceChanged = delegate { };
        public event Action ExperienceChanged = delegate { };
        public event Action PiggyBankBalanceChanging = delegate { };
        public event Action PiggyBankBalanceChanged = delegate { };
        public event Action PiggyBankBalanceNotChanged = delegate { };

        public event Action PromotionsChanged = delegate { };

        /// <summary>
        /// Changes of 0.01 or less are ignored; for example, moving the balance from 100.00 to
        /// 100.005 raises no event.
        /// </summary>
        public const double Tolerance = 0.01;

        /// <summary>
        /// Property bag read by GetProperty; a stored value of a different type than the T
        /// requested makes the cast throw InvalidCastException.
        /// </summary>
        private readonly Dictionary<string, object> _properties;

        private double _balance;
        private double _experience;
        private double _piggyBankBalance;

        #endregion

        public readonly BonusModel BonusModel = new BonusModel();

        /// <summary>
        /// Factor applied to the piggy-bank balance and cap; it stays 1 unless the more-coins
        /// promotion is enabled.
        /// </summary>
        private double _piggyMultiplyer;

        public GameSession(ServerSession session, LoginMode loginMode, bool isNewVersionAvailable)
        {
            Session = session;
            LoginMode = loginMode;

            _properties = new Dictionary<string, object>();
            IsUpdatePossible = isNewVersionAvailable;
            GamesWasEntered = new HashSet<int>();

            // Subscribed in the constructor so that every SetPromotions call recomputes the
            // multiplier.
            PromotionsChanged += OnPromotionsChanged;
            _piggyMultiplyer = 1;
        }

        private void OnPromotionsChanged()
        {
            if (Promotions != null && Promotions.IsEnabled(GamePromotion.PiggyMoreCoins))
            {
                var promoData = Promotions.GetData<PiggyMoreCoinsData>(GamePromotion.PiggyMoreCoins);
                // For example, coinsPercentage 25 gives 1.25, so a PiggyBankBalance of 1000 reads
                // as 1250 through PiggyBankBalanceMultiplyed.
                _piggyMultiplyer = 1.0 + promoData.coinsPercentage / 100.0;
            }
            else
            {
                _piggyMultiplyer = 1;
            }
        }

        public int SessionSpins { get; set; }
        public bool IsTrsEnabled { get; set; }

        public int SessionType { get; set; }
        public string RegistrationState { get; set; }

        public double StatusBonus { get; set; }
        public HashSet<int> GamesWasEntered { get; set; }

        public GamesRepository Games { get; private set; }
        public GetUserInfoResponse UserInfo { get; private set; }
        public HashSet<GameFeature> Features { get; private set; }
        public PromotionsRepository Promotions { get; private set; }

        public bool IsUpdatePossible { get; private set; }

        public ReadOnlyCollection<UserMessage> InApps { get; private set; }

        public ServerSession Session { get; set; }

        public LoginMode LoginMode { get; set; }
        public SocialNetworkUserInfo SocialNetworkProfile { get; set; }

        public int TutorialSteps { get; private set; }

        public T GetProperty<T>(string name, T defaultValue = default(T))
        {
            object obj;
            if (_properties.TryGetValue(name, out obj))
                return (T)obj;
            return defaultValue;
        }

        public void SetProperty<T>(string name, T value)
        {
            _properties[name] = value;
        }

        public void SetGames(GamesRepository repository)
        {
            Games.DisposeIfNotNull();
            Games = repository;
        }

        public void SetUser(GetUserInfoResponse getUserInfoResponse)
        {
            // A positive mega_bonus_up_to from the previous user info replaces the value in the
            // new response; on the first call UserInfo is null, so 0 is used and the new value
            // stands.
            int base_hit_arcade_mega_bonus_up_to = UserInfo?.mega_bonus_up_to ?? 0;
            UserInfo = getUserInfoResponse;
            if (base_hit_arcade_mega_bonus_up_to > 0)
            {
                UserInfo.mega_bonus_up_to = base_hit_arcade_mega_bonus_up_to;
            }
            
            // These assignments go through the setters, so the events fire only for changes beyond
            // Tolerance.
            Balance = UserInfo.balance;
            Experience = UserInfo.experience;
        }

        #region Balance

        public double Balance
        {
            get { return _balance; }
            set
            {
                if (Math.Abs(_balance - value) > Tolerance)
                {
                    _balance = value;
                    BalanceChanged();
                }
            }
        }

        #endregion

        #region Experience

        public double Experience
        {
            get { return _experience; }
            // Only SetUser and AddExperience change this value.
            private set
            {
                if (Math.Abs(_experience - value) > Tolerance)
                {
                    _experience = value;
                    ExperienceChanged();
                }
            }
        }

        public float ExperiencePercents
        {
            get
            {
                // With prev 1000, next 2000 and experience 1500: x is 500 and d is 1000, giving
                // 0.5. At exactly 2000 the modulo wraps the result to 0.
                double x = Experience - UserInfo.prev_level_experience;
                long d = UserInfo.next_level_experience - UserInfo.prev_level_experience;
                return (float)(x % d) / d;
            } 
        }

        #endregion

        public double PiggyBankBalance
        {
            get { return _piggyBankBalance; }
            set
            {
                // Every assignment raises exactly one of the two events: Changed for a move beyond
                // Tolerance, NotChanged otherwise.
                if (Math.Abs(_piggyBankBalance - value) > Tolerance)
                {
                    _piggyBankBalance = value;
                    PiggyBankBalanceChanged();
                }
                else
                {
                    PiggyBankBalanceNotChanged();
                }
            }
        }

        public double PiggyBankBalanceMultiplyed
        {
            get { return PiggyBankBalance * _piggyMultiplyer; }
        }

        public double PiggyBankCapMultiplyed
        {
            get { return PiggyBankCap * _piggyMultiplyer; }
        }

        public string FirstName {
            // The social profile's name is preferred, falling back to the server user info when
            // the profile or its name is null.
            get { return SocialNetworkProfile != null ? (SocialNetworkProfile.FirstName ?? UserInfo.first_name) : UserInfo.first_name; }
        }

        public string DefaultPlayerName { get { return "Player"; } }

        public string PlayerName
        {
            get
            {
                var snProfile = SocialNetworkProfile;
                // Under social login the profile first name is used when present; otherwise the
                // fixed default name is used.
                return LoginMode == LoginMode.LoginMode_FB && snProfile?.FirstName != null ? snProfile.FirstName : DefaultPlayerName;
            }
        }

        public string LastName
        {
            get { return SocialNetworkProfile != null ? (SocialNetworkProfile.LastName ?? UserInfo.last_name) : UserInfo.last_name; }
        }

        public string Id => Session.UserId;

        /// <summary>
        /// Tells the balance and experience listeners to show the session's values again; unless
        /// onlyLocal, the last user info from the server is applied first.
        /// </summary>
        public void UpdateGameState(bool onlyLocal)
        {
            if (!onlyLocal && UserInfo != null)
            {
                SetUser(UserInfo);
            }
            // Raised unconditionally, unlike the setters, so listeners refresh even when the
            // values did not change.
            BalanceChanged();
            ExperienceChanged();
        }

        public void NotifyPiggyBankBalanceChanging()
        {
            PiggyBankBalanceChanging();
        }

        public bool IsFirstLogin { get; set; }
        public double WelcomeBonus { get; set; }

        public bool IsSoftUpdate { get; set; }

        public bool NeedRecovery { get; set; }

        public double PiggyBankCap { get; set; }

        public bool IsFirstSpin { get; set; }

        public bool IsFirstCollectBonus { get; set; }

        public void AddExperience(double toAdd)
        {
            // Capped at the next level threshold: 1900 plus 300 with next_level_experience 2000
            // gives 2000.
            Experience = Math.Min(Experience + toAdd, UserInfo.next_level_experience);
        }

        public void UpdateBonus(SpecialBonusInfo bonusInfo)
        {
            BonusModel.Update(bonusInfo, Features.Contains(GameFeature.LottoBonus));
        }

        public void UpdateBonus(BonusInfoBase bonusInfo)
        {
            BonusModel.Update(bonusInfo);
        }

        public void SetFeatures(FeatureDto[] features)
        {
            // Replaces the whole set; duplicate ids collapse into one entry.
            Features = new HashSet<GameFeature>(features.Select(f => (GameFeature)f.featureId));
        }

        /// <summary>
        /// Only features listed in supportedUpdateFeatures are added or removed. For example, with
        /// Features {A,B}, supported {B,C} and a new list {C}, A stays, B is removed and C is
        /// added, giving {A,C}.
        /// </summary>
        public void UpdateFeatures(FeatureDto[] features, IList<GameFeature> supportedUpdateFeatures)
        {
            var newFeatures = features.Select(f => (GameFeature) f.featureId).ToList();

            // Both lists are built into arrays before Features is changed, because changing a
            // HashSet while enumerating it throws.
            var addedFeatures = newFeatures
                .Where(f => supportedUpdateFeatures.Contains(f))
                .Where(f => !Features.Contains(f))
                .ToArray();
            var removedFeatures = Features
                .Where(f => supportedUpdateFeatures.Contains(f))
                .Where(f => !newFeatures.Contains(f))
                .ToArray();

            foreach (GameFeature addedFeature in addedFeatures)
                Features.Add(addedFeature);
            foreach (GameFeature removedFeature in removedFeatures)
                Features.Remove(removedFeature);
        }

        public bool IsFeatureEnabled(GameFeature feature)
        {
            // Returns false rather than throwing before SetFeatures has been called.
            return Features != null && Features.Contains(feature);
        }

        public bool IsCasinoRoomsEnable()
        {
            return IsFeatureEnabled(GameFeature.CasinoRooms);
        }

        public bool IsUnlock24FeatureAvailable
        {
            get
            {
                return IsFeatureEnabled(GameFeature.OpenCasinoRooms24)
                    || IsFeatureEnabled(GameFeature.OpenNextCasinoRoomGame24);
            }
        }

        public bool IsPiggyBankPopupShown { get; set; }

        public void SetPromotions(PromotionsRepository promotions)
        {
            Promotions = promotions;

            PromotionsChanged();
        }

        public void SetInApps(UserMessage[] inApps)
        {
            // ReadOnlyCollection wraps the array without copying it, so later changes to the
            // passed array show through.
            InApps = new ReadOnlyCollection<UserMessage>(inApps);
        }

        public void Dispose()
        {
            // Releases the current games repository, if one was set.
            Games.DisposeIfNotNull();
        }

        public void SetTutorialSteps(int steps)
        {
            TutorialSteps = steps;
        }
    }
}
