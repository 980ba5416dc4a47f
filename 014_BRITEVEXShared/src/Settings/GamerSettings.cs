/*
 * Gathers settings in one object. Each SettingProperty field is bound in the constructor to a
 * storage key of a UserSettingsProvider, so reads start from the stored value and every changed
 * assignment is written back. Plain fields and properties live only in memory for this object's
 * lifetime. For each bound key, a stored value wins over the default, and when nothing is stored
 * the default is assigned and so written to storage at once. The provider caches properties by
 * key, so any other code bound to the same provider and key shares the same property instance.
 */
using System;
using System.Collections.Generic;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Payments.Model;

namespace BRITEVEX.Shared.Settings
{
	public class GamerSettings
	{
		public readonly SettingProperty<bool> LaunchEqFeature;
		public readonly SettingProperty<int> BackToLobbyCounter;
		public readonly SettingProperty<string> HasSeenSoftUpdateToday;
		/// <summary>
		/// Holds the first run as DateTime ticks; read through FirstRunDate.
		/// </summary>
		private readonly SettingProperty<long> _firstRunDateProperty;
		public readonly SettingProperty<bool> SoundsEnabled;
		public readonly SettingProperty<int> LastOpenGame;
		public readonly SettingProperty<int> LastOpenGameClassicRoom;
		public readonly SettingProperty<bool> HasSeenWelcomeScreen;
		public readonly SettingProperty<bool> HasExplicitlyClosedLucyIntro;
		public readonly SettingProperty<bool> ScreenLockDuringAutospin;
		public readonly SettingProperty<bool> HasSeenScreenLockInfo;
		public readonly SettingProperty<bool> HasSeen3hrPowerTooltip;
		public readonly SettingProperty<int> TimesSeenPiggyBankInfoTooltip;
		public readonly SettingProperty<int> LaunchCount;
		public readonly SettingProperty<int> TimesSeenLottoPromo;
		public readonly SettingProperty<int> TimesSeenCollectAllTooltip;
		public readonly SettingProperty<int> CountOfWallSharingsMade;
		public readonly SettingProperty<int> LastLaunchWithFriendsPermission;
		public readonly SettingProperty<int> LastLaunchWithEmailPermission;
		public readonly SettingProperty<int> LastLaunchWithPublishPermission;
		public readonly SettingProperty<int> CollectedLucyBonuses;
		public readonly SettingProperty<int> CollectedFacebookCoupons;
		public readonly SettingProperty<int> PendingCouponCount;
		public readonly SettingProperty<int> GiftActivityDate;
		public readonly SettingProperty<int> GiftActivitySendCount;
		public readonly SettingProperty<int> GiftActivityCollectCount;
		public readonly SettingProperty<int> ShowMaxBetUI;

		/// <summary>
		/// PaymentPage and the plain bool, int and double fields after it are not bound to storage,
		/// so they start over with each new GamerSettings.
		/// </summary>
		public GetPaymentPageResponse<string> PaymentPage;
		public bool PaymentPageChanged;

		public double LastKnownBalance;
		public bool HasSeenPromoStatusInThisSession;
		public bool HasSeenPromoGiftsInThisSession;
		public bool HasSeenPromoTournamaniaInThisSession;
		public bool HasSeenDoubleXpTooltip;
		public bool HasSeenDoubleXpTooltipInSlot;
		public bool HasSeenLottoIntroInThisSession;
		public bool HasSeenCollectAllTooltipInThisSession;
		public bool HasSeenPiggySeedInThisSession;
		public int HasSeenMaxBetCounterThisSession;
		public int HasSeenTutorial;

		public readonly SettingProperty<bool> IsBonusCollected;
		public readonly SettingProperty<bool> IsGiftCollected;

		/// <summary>
		/// These two are not readonly, unlike the other bound properties, so code holding this
		/// object can replace the bound instance.
		/// </summary>
		public SettingProperty<long> DailySpecialOfferCooldownLastCommit;
		public SettingProperty<int> DailySpecialOfferCooldownCommitsCount;

		public GamerSettings(UserSettingsProvider provider)
		{
			// DateTime.Now.Ticks is only the default: it is stored on the first run, and later
			// runs read that stored value back, so FirstRunDate keeps its first value.
			_firstRunDateProperty = provider.GetProperty("FirstRunDate", DateTime.Now.Ticks);
			SoundsEnabled = provider.GetProperty("SoundsEnabled", true);

			LastOpenGame = provider.GetProperty("LastOpenGame", -1);
			LastOpenGameClassicRoom = provider.GetProperty("LastOpenGameClassicRoom", -1);

			HasSeenWelcomeScreen = provider.GetProperty("HasSeenWelcomeScreen", false);
			HasExplicitlyClosedLucyIntro = provider.GetProperty("HasExplicitlyClosedLucyIntro", false);

			ScreenLockDuringAutospin = provider.GetProperty("ScreenLockDuringAutospin", true);
			HasSeenScreenLockInfo = provider.GetProperty("HasSeenScreenLockInfo", false);
			HasSeen3hrPowerTooltip = provider.GetProperty("HasSeen3hrPowerTooltip", false);
			TimesSeenPiggyBankInfoTooltip = provider.GetProperty("TimesSeenPiggyBankInfoTooltip", 0);

			LaunchCount = provider.GetProperty("LaunchCount", 0);

			CountOfWallSharingsMade = provider.GetProperty("CountOfWallSharingsMade", 0);

			TimesSeenLottoPromo = provider.GetProperty("TimesSeenLottoPromo", 0);
			TimesSeenCollectAllTooltip = provider.GetProperty("TimesSeenCollectAllTooltip", 0);
			CollectedLucyBonuses = provider.GetProperty("CollectedLucyBonuses", 0);
			CollectedFacebookCoupons = provider.GetProperty("CollectedFacebookCoupons", 0);
			PendingCouponCount = provider.GetProperty("PendingCouponCount", 0);

			LastLaunchWithFriendsPermission = provider.GetProperty("LastLaunchWithFriendsPermission", 0);
			LastLaunchWithEmailPermission = provider.GetProperty("LastLaunchWithEmailPermission", 0);
			LastLaunchWithPublishPermission = provider.GetProperty("LastLaunchWithPublishPermission", 0);

			// HasSeenTrsIntroduction is an auto-property rather than a readonly field, but is
			// bound the same way.
			HasSeenTrsIntroduction = provider.GetProperty("HasSeenTrsIntroduction", false);

			// Defaults to today's day of the year (1 to 366), stored on first run like the other
			// defaults.
			GiftActivityDate = provider.GetProperty("GiftActivityDate", DateTime.Today.DayOfYear);
			// The storage keys here differ from the field names; the key string is what finds
			// saved data, so changing it loses the stored count.
			GiftActivitySendCount = provider.GetProperty("GiftActivitySend", 0);
			GiftActivityCollectCount = provider.GetProperty("GiftActivityCollect", 0);

			HasSeenSoftUpdateToday = provider.GetProperty("HasSeenSoftUpdateToday", "");

			ShowMaxBetUI = provider.GetProperty("ShowMaxBetUI", -1);
			IsBonusCollected = provider.GetProperty("IsBonusCollected", false);
			IsGiftCollected = provider.GetProperty("IsGiftCollected", false);

			// 0L makes T long so the result fits the long field; a plain 0 would infer int.
			DailySpecialOfferCooldownLastCommit = provider.GetProperty("DailySpecialOfferCooldownLastCommit", 0L);
			DailySpecialOfferCooldownCommitsCount = provider.GetProperty("DailySpecialOfferCooldownCommitsCount", 0);

			// These three are in memory only, and the Tournamania panel starts open for each
			// instance.
			SeenUserMessages = new HashSet<long>();
			IsTournamaniaPanelOpen = true;
			LastTournamaniaHistoryCheck = 0;

			LaunchEqFeature = provider.GetProperty("LaunchEqFeature", false);
			BackToLobbyCounter = provider.GetProperty("BackToLobbyCounter", 0);
		}

		public SettingProperty<bool> HasSeenTrsIntroduction { get; set; }
		/// <summary>
		/// Converts the stored ticks back into a DateTime; Value is safe to read because the
		/// constructor either loaded a value or assigned the default.
		/// </summary>
		public DateTime FirstRunDate => new DateTime(_firstRunDateProperty.Value);
		public HashSet<long> SeenUserMessages { get; set; }
		public bool IsTournamaniaPanelOpen { get; set; }
		public long LastTournamaniaHistoryCheck { get; set; }
		public bool HasSeenLucyGiftIntroInThisSession { get; set; }
		public bool MadePurchaseInSlot { get; set; }
		public bool SeenPiggyBankInfoTooltipInThisSession { get; set; }
		/// <summary>
		/// Uses the implicit conversion to bool; true unless both are collected, e.g. bonus true
		/// and gift false gives true.
		/// </summary>
		public bool HasTutorial => !IsBonusCollected || !IsGiftCollected;

		/// <summary>
		/// Changes the count of coupons waiting for the player by delta.
		/// </summary>
		public void AddPendingCouponCount(int delta)
		{
			// Reads and then assigns Value, so the new total is stored, e.g. 3 with delta -1
			// stores 2; a delta of 0 leaves the value equal and writes nothing.
			PendingCouponCount.Value += delta;
		}
	}
}
