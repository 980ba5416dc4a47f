/*
 * Holds one lobby game's display and unlock state, built from a server GameInfoDto by Create.
 * Create combines the DTO with the session's feature set and user level, the loyalty status and
 * the app version. From these it derives the flags for room type, lock state, unlock by level,
 * tier or payment, temporary unlock and required app update. After creation, UpdateUnlockByTier
 * recomputes the lock flags when the loyalty status changes, and IsUnlocked checks access for a
 * given level and status. The Progress and ProgressState setters and the Refresh methods raise
 * events for the views bound to the model. The constructor is private, so instances come only from
 * Create or CreateStub.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Evtero;
using RemoteResources;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Server;

namespace BRITEVEX.Shared.Common.Model
{
    public class GameModel
    {
        /// <summary>
        /// Create sets IsEmbedded for any game whose id appears in this list.
        /// </summary>
        public static readonly int[] EmbeddedGameId = {
            1000,
            1001,
            1004,
            1020
        };

        /// <summary>
        /// Create compares dto.room_type with these values: the default and classic room types can
        /// be available, and any other value marks the game IsWebOnly.
        /// </summary>
        private const int DefaultRoomTypeId = 1;
        private const int VipRoomRoomTypeId = 2;
        private const int SlotoClassicsRoomTypeId = 3;

        public string Name;
        public string Version;
        public string MinAppVersion;
        public string ResourceFile;
        /// <summary>
        /// UpdateUnlockByTier acts only when this equals DefaultRoomTypeId.
        /// </summary>
        protected int RoomTypeId;
        public bool IsAvailable;
        public bool IsDefaultRoom;
        public bool IsWebOnly;
        public bool IsClassicRoom;
        public bool IsEmbedded;
        public bool AppUpdateRequired;
        public bool IsSupportedByCode;
        public Version GameIconVer;
        public string GameIconUrl;
        public string MachineUnlockBackgroundUrl;
        public bool IsComingSoon;
        public bool IsNew;
        public bool IsMaintenance;
        public bool IsFeatured;
        public bool IsFeaturedOriginal;
        public int GameId;
        public int Room;
        public SlotoClassicState SlotoClassicState;
        public int UnlockedFromTier;
        public int UnlockedFromLevel;
        public int UnlockedAsRegularFromLevel;
        public int UnlockedAsFeaturedFromLevel;
        public ApiType ApiType;
        public bool IsPayToUnlock;
        public bool CanBeOpenedByPayToUnlock;
        public bool PayToUnlockStatus;
        public bool IsUnlockedByPay;
        public bool IsUnlockedByTier;
        public bool IsUnlockedByLevel;
        public bool IsFacebookUnlock;
        public bool IsLocked;
        public bool CanBeOpenedByLevel;
        public bool CanBeOpenedByTier;
        public string FacebookUnlockDescription;
        public int Position;

        public GameJackpotDto[] ProgressiveJackpot { get; set; }

        public bool IsGiftComingSoon;
        public int WrongFileSize;

        /// <summary>
        /// Milliseconds of temporary opening left, as sent by the server; a value above zero marks
        /// the game temporarily unlocked and featured.
        /// </summary>
        public long OpenInRoomRemainTime;
        /// <summary>
        /// Local end time of the temporary opening, computed once in Create from the clock at that
        /// moment.
        /// </summary>
        public DateTime OpenRemainTime;
        public bool IsTemporaryUnlocked;

        public bool IsSelfProgressiveJackpot;

        public int WheelOnFireType;

        /// <summary>
        /// Progress is hidden while the game is coming soon, in maintenance, buyable, locked or
        /// waiting for social unlock.
        /// </summary>
        public bool CanShowProgress
        {
            get { return !IsComingSoon && !IsMaintenance && !IsPayToUnlock && !IsLocked && !IsFacebookUnlock; }
        }

        private float _progress;
        public TaskCompletionSource<GameSelectResult> GameSelectionTokenSource;

        public float Progress
        {
            get { return _progress; }
            set
            {
                // ProgressChanged fires on every assignment, even when the value is the same.
                _progress = value;
                ProgressChanged();
            }
        }

        private ProgressState _progressState;

        public ProgressState ProgressState
        {
            get { return _progressState; }
            set
            {
                _progressState = value;
                ProgressStateChanged();
            }
        }

        private GameModel()
        {
        }

        public event Action ProgressiveRefreshed = delegate { };

        public event Action Refreshed = delegate { };

        public event Action ProgressChanged = delegate { };

        public event Action ProgressStateChanged = delegate { };

        /// <summary>
        /// Social-unlock games always report false here. Otherwise any one route is enough. For
        /// example, with CanBeOpenedByLevel and UnlockedAsRegularFromLevel 10, a user at level 10
        /// or higher passes. The check uses the arguments passed in, not the stored IsUnlockedBy
        /// flags.
        /// </summary>
        public bool IsUnlocked(int userLevel, LoyaltyStatus loyaltyStatus)
        {
            if (IsFacebookUnlock)
                return false;

            return (CanBeOpenedByLevel && UnlockedAsRegularFromLevel <= userLevel ||
                    CanBeOpenedByTier && UnlockedFromTier <= (int) loyaltyStatus ||
                    IsFeatured && UnlockedAsFeaturedFromLevel <= userLevel) || IsUnlockedByPay;
        }

        public void Refresh()
        {
            Refreshed();
        }

        public void ProgressiveRefresh()
        {
            ProgressiveRefreshed();
        }

        public void UpdateUnlockByTier(LoyaltyStatus loyaltyStatus)
        {
            // Only games that can be opened by tier and sit in the default room are re-evaluated;
            // all other games keep their flags.
            if (!CanBeOpenedByTier || RoomTypeId != DefaultRoomTypeId)
                return;

            bool activeTier = UnlockedFromTier <= (int) loyaltyStatus;
            // Flags change and Refreshed fires only when the tier result flips, so calling again
            // with the same status does nothing.
            if (IsUnlockedByTier != activeTier)
            {
                IsUnlockedByTier = activeTier;
                // Derived from the stored flags; the temporary-unlock and classic-room terms that
                // Create includes in IsLocked are not part of this calculation.
                IsLocked = !IsUnlockedByLevel && !IsUnlockedByTier && !IsUnlockedByPay && !CanBeOpenedByPayToUnlock;
                IsPayToUnlock = !IsUnlockedByLevel && !IsUnlockedByTier && !IsFeatured && CanBeOpenedByPayToUnlock && !PayToUnlockStatus;
                Refreshed();
            }
        }

        public static GameModel Create(GameInfoDto dto, string appVersion, bool isSupportedByCode, GameSession gameSession, LoyaltyStatus loyaltyStatus, UriResolver uriResolver, bool isFacebookUnlock, string facebookUnlockDescription)
        {
            bool hasPayToUnlockFeature = gameSession.Features.Contains(GameFeature.BuyUnlockMachine);
            bool hasLoyaltyFeature = gameSession.Features.Contains(GameFeature.Loyalty);
            bool hasClassicRoomFeature = gameSession.Features.Contains(GameFeature.ClassicRoom);

            bool canBeOpenedByLevel = dto.is_open_by_level == 1;
            // Tier unlock and pay unlock each need both the DTO flag and the matching session
            // feature; level unlock needs only the DTO flag.
            bool canBeOpenedByTier = dto.is_open_by_tier == 1 && hasLoyaltyFeature;
            bool canBeOpenedByPayToUnlock = dto.is_support_unlock_machine == 1 && hasPayToUnlockFeature;

            // Featured games unlock at featured_level; other games unlock at level_type only when
            // they are open by level. For example, is_featured 0, is_open_by_level 1, level_type 5
            // and user level 7 gives unlocked.
            bool isUnlockedByLevel = (dto.is_featured == 0 && canBeOpenedByLevel && dto.level_type <= gameSession.UserInfo.level
                                      || dto.is_featured == 1 && dto.featured_level <= gameSession.UserInfo.level);
            bool isUnlockedByTier = canBeOpenedByTier && dto.minimum_required_tier <= (int)loyaltyStatus;
            bool isPayToUnlock = canBeOpenedByPayToUnlock && dto.pay_to_unlock_status == 0;
            // Unlike canBeOpenedByPayToUnlock, this does not check the session's pay-to-unlock
            // feature.
            bool isUnlockedByPay = dto.is_support_unlock_machine == 1 && dto.pay_to_unlock_status == 1;

            bool isTemporaryUnlocked = dto.open_in_room_remain_time > 0;
            // Stays 0 unless the feature is enabled and additional_data is present; otherwise
            // wof_state is floored, so 2.7 becomes 2.
            int wheelOnFireType = gameSession.IsFeatureEnabled(GameFeature.WheelOnFire) ? dto.additional_data != null ? (int)Math.Floor(dto.additional_data.wof_state) : 0 : 0;

            Version gameIconVer;
            // An icon version that cannot be parsed becomes 0.0.0.0.
            if (!System.Version.TryParse(dto.icon_version, out gameIconVer))
            {
                gameIconVer = new Version(0, 0, 0, 0);
            }
            // AppUpdateRequired is set when min_app_version compares greater than the running
            // version. IsFeatured also counts temporarily opened games, while IsFeaturedOriginal
            // keeps the server flag. A game-engine value of 3 selects ApiType.Power. IsLocked
            // holds when nothing unlocks the game and it cannot be bought, and it is always true
            // for classic-room games while that feature is on.
            return new GameModel
            {
                Name = dto.game_desc,
                ResourceFile = dto.game_type_resource_file,
                Version = dto.game_version,
                MinAppVersion = dto.min_app_version,
                AppUpdateRequired = VersionComparer.Compare(dto.min_app_version, appVersion) > 0,
                IsSupportedByCode = isSupportedByCode,
                IsEmbedded = Array.IndexOf(EmbeddedGameId, dto.generic_game_type_id) != -1,
                GameIconUrl = uriResolver.ResolveIcon(dto.generic_game_type_id),
                GameIconVer = gameIconVer,
                MachineUnlockBackgroundUrl = uriResolver.ResolveMachineUnlockBackground(dto.generic_game_type_id),
                IsComingSoon = dto.is_upcoming_game == 1,
                IsMaintenance = dto.is_maintenance == 1,
                IsFeatured = dto.is_featured == 1 || dto.open_in_room_remain_time > 0,
                IsFeaturedOriginal = dto.is_featured == 1,
                ApiType = dto.game_engine == 3 ? ApiType.Power : ApiType.Origin,

                GameId = dto.generic_game_type_id,
                Room = dto.room,
                IsAvailable = dto.room_type == DefaultRoomTypeId || (hasClassicRoomFeature && dto.room_type == SlotoClassicsRoomTypeId),
                RoomTypeId = dto.room_type,
                IsWebOnly = dto.room_type != DefaultRoomTypeId && dto.room_type != SlotoClassicsRoomTypeId,
                IsDefaultRoom = dto.room_type == DefaultRoomTypeId,
                IsClassicRoom = dto.room_type == SlotoClassicsRoomTypeId,
                IsGiftComingSoon = !dto.is_gift_allowed,
                WrongFileSize = dto.file_size,
                Position = dto.game_position,

                UnlockedFromTier = dto.minimum_required_tier,
                UnlockedFromLevel = dto.is_featured == 1 ? dto.featured_level : dto.level_type,
                UnlockedAsRegularFromLevel = dto.level_type,
                UnlockedAsFeaturedFromLevel = dto.featured_level,
                CanBeOpenedByLevel = canBeOpenedByLevel,
                CanBeOpenedByTier = canBeOpenedByTier,
                CanBeOpenedByPayToUnlock = canBeOpenedByPayToUnlock,
                PayToUnlockStatus = dto.pay_to_unlock_status == 1,
                IsUnlockedByPay = isUnlockedByPay,
                IsUnlockedByLevel = isUnlockedByLevel,
                IsUnlockedByTier = isUnlockedByTier,

                IsLocked = (!isTemporaryUnlocked && !isUnlockedByLevel && !isUnlockedByTier && !isUnlockedByPay && !canBeOpenedByPayToUnlock)
                || (hasClassicRoomFeature && dto.room_type == SlotoClassicsRoomTypeId),
                IsPayToUnlock = (!isUnlockedByLevel && !isUnlockedByTier && dto.is_featured == 0)
                                 && isPayToUnlock,
                IsTemporaryUnlocked = isTemporaryUnlocked,
                OpenInRoomRemainTime = dto.open_in_room_remain_time,
                OpenRemainTime = DateTime.Now.AddMilliseconds(dto.open_in_room_remain_time),

                IsFacebookUnlock = isFacebookUnlock,
                IsNew = dto.is_new,
                FacebookUnlockDescription = facebookUnlockDescription,
                WheelOnFireType = wheelOnFireType
            };
        }

        /// <summary>
        /// Returns an instance with every field at its default and only the empty handlers on its
        /// events.
        /// </summary>
        public static GameModel CreateStub()
        {
            return new GameModel();
        }

        public override string ToString()
        {
            return string.Format("Name: {0}, GameId: {1}", Name, GameId);
        }
    }
}
