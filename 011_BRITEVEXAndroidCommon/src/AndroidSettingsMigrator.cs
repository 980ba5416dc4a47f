/*
 * Moves settings from the old Android shared preferences file into the file-based app, per-user
 * and loyalty settings stores under the documents folder. It can then delete the old preferences
 * and cache directories. MigrateAndCleanup runs Migrate and cleans up only when Migrate returns
 * true, which it does unless the app settings store already records a launch. App-wide keys go to
 * AppSettings, and each user id found in the old preferences gets its own settings directory.
 * Steps swallow their exceptions, so a partial migration still counts as done.
 */
using System;
using System.Diagnostics;
using System.Linq;
using SF.Common.Env;
using BRITEVEX.Shared.Settings;
	using Android.App;
	using Android.Content;
	using Android.Widget;
	using Java.IO;
	using Core.Settings;
	using Core.Storage;
	using Environment = System.Environment;
	using Activity = Android.App.Activity;
	using BRITEVEX.Arena;

	namespace BRITEVEX.Android.Common
{
	public class AndroidSettingsMigrator
	{
		public AndroidSettingsMigrator(Activity activity)
		{
			_activity = activity;
		}

		public bool MigrateAndCleanup()
		{
			if (Migrate ()) {
				Cleanup ();
				return true;
			}
			return false;
		}

		public bool Migrate()
		{
			// A failure opening the preferences or the storage is swallowed and still returns
			// true, so the caller goes on to clean up.
			try
			{
				using (var prefs = _activity.GetSharedPreferences(SharedPrefsObject, FileCreationMode.Private))
				{
				    var fileStorage = new XStorage();
				    var documents = fileStorage.OpenDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

                    try
                    {
                        // Only a false result, meaning an existing launch count, aborts. An
                        // exception here is ignored and user migration still runs.
                        if (!MigrateAppSettings(prefs, documents))
                            return false;
                    }
                    catch (Exception)
                    {
                    }

                    // User ids are the suffixes of every login_count_for_ key (e.g.
                    // login_count_for_42 gives 42), plus the stored current user id. That id may
                    // already be in the list, in which case it is migrated twice with the same
                    // values.
                    var userIds = prefs.All.Keys.Where(key => key.StartsWith("login_count_for_")).Select(key => key.Substring("login_count_for_".Length)).ToList();

				    var userId = prefs.GetString(Property.UserId, null);
                    if (userId != null)
				        userIds.Add(userId);

				    foreach (var id in userIds)
				    {
				        // A failure for one user is swallowed so the remaining users are still
				        // migrated.
				        try
				        {
				            MigrateUserSettings(prefs, documents, id);
                            MigrateUserPerVersionSetting(prefs, documents, id);
				        }
				        catch (Exception)
				        {
				        }
				    }
				}
			}
			catch (Exception)
			{
			}

			return true;
		}

		public void Cleanup()
		{
			// CleanupSharedPrefs has its own exception handling, so a failure while clearing the
			// preferences does not stop the directory cleanup below.
			CleanupSharedPrefs ();
			try
			{
				// Each directory is emptied of its non-hidden entries but is itself kept; an
				// exception here skips the remaining directories in the list.
				CleanupDir(_activity.ExternalCacheDir);
				CleanupDir(_activity.GetExternalFilesDir(null));
				CleanupDir(new Java.IO.File(_activity.CacheDir, "app"));
				CleanupDir(new Java.IO.File(ActivityDir, "com.telrania.renvatra"));
			}
			catch(Exception) {
			}
		}

		void CleanupDir(Java.IO.File dir) {
			if (dir == null || !dir.Exists() || !dir.IsDirectory)
				return;

			Java.IO.File[] files = dir.ListFiles ();
			// ListFiles returns null on an I/O error, and an empty directory needs no work.
			if (files == null ||files.Length == 0)
				return;

			foreach (var outerFolder in files) {
                // Hidden entries, whose names start with a dot on Android's Unix file system, are
                // left in place.
                if (!outerFolder.IsHidden)
                    DeleteRecursively(outerFolder);
			}
		}

		void CleanupSharedPrefs() {
		    try
            {
                using (var prefs = _activity.GetSharedPreferences(SharedPrefsObject, FileCreationMode.Private))
                {
                    using (var editor = prefs.Edit())
                    {
                        // Commit writes the cleared map to disk synchronously before the file
                        // itself is deleted below.
                        editor.Clear();
                        editor.Commit();
                    }
                }
            }
		    catch (Exception)
		    {
		    }
		    finally
            {
                // The finally block always runs, so preference files whose names contain the
                // package string are deleted even if clearing failed.
                var files = SharedPrefsDir.ListFiles();
                if (files != null)
                {
                    foreach (var file in files)
                    {
                        if (file != null && file.Name.Contains("com.telrania.renvatra"))
                            DeleteRecursively(file);
                    }
                }
            }
		}

	    Java.IO.File ActivityDir
	    {
	        get
	        {
	            // The parent of the cache directory is the app's data directory, which holds
	            // shared_prefs.
	            return _activity.CacheDir.ParentFile;
	        }
	    }

	    Java.IO.File SharedPrefsDir
	    {
	        get
	        {
	            return new Java.IO.File(ActivityDir, "shared_prefs");
	        }
	    }

        bool MigrateAppSettings(ISharedPreferences sharedPrefs, IDirectory gameDirectory)
        {
            // Opens a fresh settings object over the Settings subdirectory. A LaunchCount above 0
            // means the new store is already in use, so the method returns false before writing
            // anything.
            var appSettingsProvider = new ApplicationSettingsProvider(new FilePerKeyValueStorage(gameDirectory.Subdirectory("Settings"), new JsonObjectSerializer()));
            var appSecureSettingsProvider = new ApplicationSecureSettingsProvider(new SecuredStorageStub());
            var appSettings = new AppSettings(appSettingsProvider, appSecureSettingsProvider);

            if (appSettings.LaunchCount.Value > 0)
                return false;
        
            // A GUID that is empty or whitespace is not copied, leaving the new store's value
            // unchanged.
            if (sharedPrefs.Contains(Property.Guid))
            {
                var guid = sharedPrefs.GetString(Property.Guid, string.Empty);
                if (!string.IsNullOrWhiteSpace(guid))
                {
                    appSettings.Guid.Value = guid;
                }
            }

            if (sharedPrefs.Contains(Property.SocialNetworkType))
            {
                var loginTypeStr = sharedPrefs.GetString(Property.SocialNetworkType, string.Empty);
                // Any other login type string leaves LastLoginType unchanged.
                switch (loginTypeStr)
                {
                case "SA" :
                case "SA_CH" :
                    appSettings.LastLoginType.Value = Communicator.Core.LoginMode.StaticAccount;
                    break;
                case "FB" :
                case "FB_CH" :
                    appSettings.LastLoginType.Value = Communicator.Core.LoginMode.Facebook;
                    break;
                }
            }

            if (sharedPrefs.Contains(Property.Notifications))
            {
                // Stored as an int: 1 means enabled and any other number means disabled.
                appSettings.NotificationsEnabled.Value = sharedPrefs.GetInt(Property.Notifications, 1) == 1;
            }

            // If any prefixed intro-shown flag is true, the app-wide flag is set and the loop
            // stops at the first true one.
            var tournamaniaSaIntroKeys = sharedPrefs.All.Keys.Where(key => key.StartsWith(Property.TournamaniaSaIntroShownForPrefix))
                .ToList();
            foreach (var key in tournamaniaSaIntroKeys)
            {
                var shown = sharedPrefs.GetBoolean(key, false);
                if (shown)
                {
                    appSettings.HasSeenTournamaniaStandaloneIntroScreen.Value = true;
                    break;
                }
            }

            return true;
        }

        void MigrateUserSettings(ISharedPreferences sharedPrefs, IDirectory gameDirectory, string userId)
        {
            // Each user's settings live in their own directory named Settings_ plus the id, e.g.
            // Settings_42.
            var userSettingsProvider = new UserSettingsProvider(new FilePerKeyValueStorage(gameDirectory.Subdirectory("Settings_" + userId), new JsonObjectSerializer()));

            var gamerSettings = new GamerSettings(userSettingsProvider);
            // The launch count is always written, as 0 when the user's login count key is missing.
            gamerSettings.LaunchCount.Value = sharedPrefs.GetInt(Property.LoginCountForPrefix + userId, 0);
            // The mute, autospin, piggy bank, last machine and loyalty keys carry no user id, so
            // every migrated user gets the same values; only the suffixed keys below are per user.
            if (sharedPrefs.Contains(Property.MuteSound)) {
                // The old key stored mute, so its value is inverted into SoundsEnabled.
                gamerSettings.SoundsEnabled.Value = !sharedPrefs.GetBoolean (Property.MuteSound, false);
            }

            if (sharedPrefs.Contains(Property.SuspendOnAutospin)) {
                gamerSettings.ScreenLockDuringAutospin.Value = sharedPrefs.GetBoolean (Property.SuspendOnAutospin, false);
            }

            if (sharedPrefs.Contains(Property.PiggyBankWasShown))
            {
                gamerSettings.TimesSeenPiggyBankInfoTooltip.Value = sharedPrefs.GetInt(Property.PiggyBankWasShown, 0);
            }

            if (sharedPrefs.Contains(Property.LastOpenedMachine))
            {
                gamerSettings.LastOpenGame.Value = sharedPrefs.GetInt(Property.LastOpenedMachine, -1);
            }

            var key = Property.LucyLottonIntroShownCountPrefix + userId;
            if (sharedPrefs.Contains(key))
            {
                gamerSettings.TimesSeenLottoPromo.Value = sharedPrefs.GetInt(key, 0);
            }

            key = Property.SharingCountPrefix + userId;
            if (sharedPrefs.Contains(key))
            {
                gamerSettings.CountOfWallSharingsMade.Value = sharedPrefs.GetInt(key, 0);
            }

            key = Property.RedeemingCouponCollectingAmountPrefix + userId;
            if (sharedPrefs.Contains(key))
            {
                gamerSettings.CollectedFacebookCoupons.Value = sharedPrefs.GetInt(key, 0);
            }

            key = Property.WelcomeScreenShownForPrefix + userId;
            if (sharedPrefs.Contains(key))
            {
                gamerSettings.HasSeenWelcomeScreen.Value = sharedPrefs.GetBoolean(key, false);
            }

            var loyaltySettingsProvider = new Shared.Loyalty.LoyaltySettings(userSettingsProvider);

            if (sharedPrefs.Contains(Property.TrsStatus))
            {
                // The stored int is cast directly to LoyaltyStatus, so the old numbers must match
                // the enum's values.
                loyaltySettingsProvider.SocialStatus.Value = (Shared.Loyalty.LoyaltyStatus) sharedPrefs.GetInt(Property.TrsStatus, (int) Shared.Loyalty.LoyaltyStatus.Bronze);
            }

            if (sharedPrefs.Contains(Property.TrsPoints))
            {
                loyaltySettingsProvider.StatusPoints.Value = sharedPrefs.GetInt(Property.TrsPoints, 0);
            }
        }

        void MigrateUserPerVersionSetting(ISharedPreferences sharedPrefs, IDirectory gameDirectory, string userId)
        {
        }

        /// <summary>
        /// IDynamicConfig that holds no data: Build does nothing, Get yields default(T), GetArrayOf
        /// an empty array, TryGet false and AllKeys no keys.
        /// </summary>
        public class FakeDynamicConfig : DynamicConfig.IDynamicConfig
        {
            public void Build(DynamicConfig.DynamicConfigOptions options)
            {
            }

            public T Get<T>(string keyPath)
            {
                return default(T);
            }

            public TItem[] GetArrayOf<TItem>(string keyPath)
            {
                return new TItem[0];
            }

            public bool TryGet<T>(string keyPath, out T value)
            {
                value = default(T);
                return false;
            }

            public System.Collections.Generic.IEnumerable<string> AllKeys
            {
                get
                {
                    return Core.Utils.Array<string>.Empty;
                }
            }
        }

		/// <summary>
		/// Key names used in the old shared preferences; names ending in an underscore are
		/// completed with a user id.
		/// </summary>
		static class Property
		{
			public const string Guid = "guid";
			public const string MuteSound = "option_mute";
			public const string Notifications = "option_notifications";
			public const string SuspendOnAutospin = "suspend_on_autospin";
			public const string SocialNetworkType = "sn_type";
			public const string RateAppCount = "rate_app_count";
			public const string RateAppDeclinedCount = "rate_app_declined_count";
			public const string RateAppComplete = "rate_app_complete";
		    public const string PiggyBankWasShown = "piggy_bank_was_shown";
		    public const string LastOpenedMachine = "last_opened_machine";
		    public const string TournamaniaSaIntroShownForPrefix = "tournamaniaSAIntroShownFor_";

		    public const string UserId = "user_id";
		    public const string TrsStatus = "trs_status";
		    public const string TrsPoints = "trs_points";
		    public const string LoginCountForPrefix = "login_count_for_";
		    public const string LucyLottonIntroShownCountPrefix = "lucy_lotto_intro_shown_count_for_";
		    public const string SharingCountPrefix = "sharing_count_prefix_";
		    public const string RedeemingCouponCollectingAmountPrefix = "redeeming_coupon_collecting_amount_prefix_";
		    public const string WelcomeScreenShownForPrefix = "welcomeScreenShownFor_";
		}

		/// <summary>
		/// Swallows every exception so one undeletable file does not stop a recursive delete.
		/// </summary>
		void SilentDelete(Java.IO.File file)
		{
		    if (file == null)
		        return;
			try
			{
			    if (file.Exists())
			        file.Delete();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Children are deleted before their directory because Java's File.delete fails on a
		/// non-empty directory. A null ListFiles result just skips straight to deleting the
		/// directory itself.
		/// </summary>
		void DeleteRecursively(Java.IO.File file)
		{
		    if (file == null)
		        return;

			if (file.IsFile)
			{
				SilentDelete(file);
				return;
			}
			var listFiles = file.ListFiles();
			if (listFiles != null)
			    foreach (var child in listFiles)
					DeleteRecursively(child);
			SilentDelete(file);
		}

		/// <summary>
		/// Compiled out unless DEV_BUILD is defined; a failure to show the toast is ignored.
		/// </summary>
		[Conditional("DEV_BUILD")]
        void ToastLog(string text)
		{
            try
            {
                Toast.MakeText(global::Android.App.Application.Context, text, ToastLength.Short).Show();
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// Name of the old preferences file, opened in private mode by both migration and cleanup.
		/// </summary>
		const string SharedPrefsObject = "com.telrania.renvatra.sharedprefs";

		readonly Activity _activity;
	}
}
