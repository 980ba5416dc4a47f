/*
 * Connects the game to the Galmeria SDK. It registers for push once, keeps the device token and
 * the inbox state, and sends push broadcasts and launch intents to the inbox and to coupon deep
 * links. Initialize memoizes one registration attempt. That attempt is a TaskCompletionSource,
 * completed either by the SDK observer's callback or at once when the SDK already holds an app id.
 * Intents that arrive before ShowPendingRichMessage are buffered in _lastIntent. Inbox refresh,
 * tag sync and custom-field upload run through TaskUtils.Run and log their exceptions instead of
 * throwing them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Com.Galmeria.Activities;
using Com.Galmeria.Asyncs;
using Evtero.Ext;
using BRITEVEX.Android.Common;
using BRITEVEX.Android.Common.Notifications;
using BRITEVEX.Android.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Notifications;
using XLog;

namespace BRITEVEX.Android.Galmeria
{
	using Galmeria = Com.Galmeria;

	/// <summary>
	/// Bridges the game to the Galmeria SDK. Lifetime runs from construction to Dispose; the push
	/// receiver and all event-aggregator subscriptions are created in the constructor and released
	/// only in Dispose.
	/// </summary>
	public class AndroidGalmeriaService : INotificationService, IDisposable
	{
		private readonly Activity _activity;
		private readonly GalmeriaSettings _settings;
		private readonly IDeviceInfo _deviceInfo;
		private readonly DeeplinkingService _deeplinkingService;
		private readonly GalmeriaObserver _galmeriaObserver;
		private readonly BroadcastReceiverRegistration _pushBroadcastReceiverRegistration;
		private readonly IDisposable _onNewIntentSubscription;
		private readonly IDisposable _onAppPausedSubscription;
		private readonly IDisposable _onAppResumedSubscription;
		private readonly IDisposable _onAppClosingSubscription;
		private readonly IDisposable _onGameResumedSubscription;

		/// <summary>
		/// Holds the first InitializeInternal task, so every later Initialize call awaits the same
		/// registration attempt instead of starting a new one.
		/// </summary>
		private Task _initializeTask;
		private string _deviceToken;
		private bool _registeredForPush;
		/// <summary>
		/// Overwritten by each handled push or intent, and set to null when that intent carries no
		/// "apx_dpl" extra, so GetCouponToken returns only the latest one.
		/// </summary>
		private string _couponToken;

		/// <summary>
		/// Starts as the launch intent, so a notification that opened the app is still handled once
		/// ShowPendingRichMessage runs; cleared as soon as an intent is processed.
		/// </summary>
		private Intent _lastIntent;

		/// <summary>
		/// Set only in ShowPendingRichMessage and never reset; until then HandleIntent only buffers
		/// intents.
		/// </summary>
		private bool _readyForRichMessage;
		/// <summary>
		/// Read from the SDK after registration, so IsInboxEnabled stays false until Initialize has
		/// succeeded.
		/// </summary>
		private bool _isInboxEnabledOnGalmeria;

		/// <summary>
		/// Replaced on every registration attempt; OnRegistrationCompleted completes whichever
		/// instance is current.
		/// </summary>
		private TaskCompletionSource<string> _registrationTcs;

		protected static readonly Logger Log = LogManager.Default.GetLogger("Galmeria");

		/// <summary>
		/// The events start with empty handlers, so raising them with no subscribers never hits a
		/// null delegate.
		/// </summary>
		public event Action<int> UnreadMessagesChanged = c => {};
		public event Action<bool> IsInboxEnabledChanged = c => {};
		public event Action<string, bool> CouponReceived = (c, p) => {};

		public AndroidGalmeriaService(Activity activity,
			GalmeriaSettings settings,
			AndroidEventAggregator androidEventAggregator,
			RootEventAggregator rootEventAggregator,
			IDeviceInfo deviceInfo,
			DeeplinkingService deeplinkingService)
		{
			_activity = activity;
			_lastIntent = activity.Intent;
			_settings = settings;
			_deviceInfo = deviceInfo;
			_deeplinkingService = deeplinkingService;

			// Pushes the current setting into the SDK before subscribing, so the SDK matches the
			// setting even if it never changes afterwards.
			OnNotificationsEnabledChanged(_settings.NotificationsEnabled);
			_settings.NotificationsEnabled.ValueChanged += OnNotificationsEnabledChanged;
			_galmeriaObserver = new GalmeriaObserver();
			_galmeriaObserver.RegistrationCompleted += OnRegistrationCompleted;
			_galmeriaObserver.MessagesUpdateCompleted += OnMessagesUpdateCompleted;

			// Each new intent goes to HandleIntent, which drops it when notifications are off and
			// buffers it until the game is ready.
			_onNewIntentSubscription = androidEventAggregator.OnNewIntentReplay.Subscribe(HandleIntent);
			_onAppPausedSubscription = rootEventAggregator.AppPaused.Subscribe(_ => OnApplicationPause());
			_onAppResumedSubscription = rootEventAggregator.AppResumed.Subscribe(_ => OnApplicationResume());
			_onAppClosingSubscription = rootEventAggregator.AppClosing.Subscribe(_ => OnApplicationClosing());
			_onGameResumedSubscription = rootEventAggregator.Resumed.Subscribe(_ => OnGameResume());

			var receiver = new PushInForegroundBroadcastReceiver();
			receiver.PushNotificationReceived += OnPushNotificationReceived;
			// The filter has priority 2, and the receiver aborts the broadcast after handling it;
			// the last argument unhooks the service's handler from the receiver.
			_pushBroadcastReceiverRegistration = new BroadcastReceiverRegistration(_activity, receiver,
				new IntentFilter(NotificationConstants.GetIntentPushMessage(_activity)) {Priority = 2},
				() =>
				{
					receiver.PushNotificationReceived -= OnPushNotificationReceived;
				});
			// Registered at construction; pause and close unregister it and resume registers it
			// again, so foreground pushes are caught only while the app is active.
			_pushBroadcastReceiverRegistration.Register();

			// The service listens to its own event, so every coupon token, from a foreground push
			// or from an intent, is appended to the deeplinking service as a coupon link.
			CouponReceived += OnCouponRecieved;
		}

		/// <summary>
		/// Ignores isActive; the url is passed on whether or not the token is meant to be saved.
		/// </summary>
		private void OnCouponRecieved(string url, bool isActive)
		{
			_deeplinkingService.AppendLink(url, LinkType.Coupon);
		}

		/// <summary>
		/// Releases the coupon handler, the receiver registration and the five aggregator
		/// subscriptions made in the constructor.
		/// </summary>
		public void Dispose()
		{
			CouponReceived -= OnCouponRecieved;
			_pushBroadcastReceiverRegistration.Dispose();
			_onNewIntentSubscription.Dispose();
			_onAppPausedSubscription.Dispose();
			_onAppResumedSubscription.Dispose();
			_onAppClosingSubscription.Dispose();
			_onGameResumedSubscription.Dispose();
		}

		public bool Supported { get { return true; } }
		public string SupplierToken { get { return _settings.SdkKey; } }
		public string DeviceToken { get { return _deviceToken; } }
		/// <summary>
		/// Read live from the SDK each time, not cached.
		/// </summary>
		public int UnreadMessages { get { return Galmeria.GalmeriaService.UnreadMessages; } }
		/// <summary>
		/// Needs both the local setting and the SDK's flag; e.g. setting true with SDK false gives
		/// false.
		/// </summary>
		public bool IsInboxEnabled { get { return _settings.IsInboxEnabled && _isInboxEnabledOnGalmeria; } }
		public bool RegisteredForPush { get { return _registeredForPush; } }

		/// <summary>
		/// Failures inside InitializeInternal are logged there, so awaiting this does not throw for
		/// registration errors; a failed attempt stays memoized and is not retried.
		/// </summary>
		public async Task Initialize()
		{
			if (_initializeTask == null)
				_initializeTask = InitializeInternal();

			await _initializeTask.ConfigureAwait(false);
		}

		/// <summary>
		/// Sets the flag before replaying, so the buffered intent goes down the processing path
		/// instead of being buffered again.
		/// </summary>
		public void ShowPendingRichMessage()
		{
			_readyForRichMessage = true;
			if (_lastIntent != null)
				HandleIntent(_lastIntent);
		}

		/// <summary>
		/// Does nothing when the inbox is disabled; SDK exceptions are logged, not rethrown.
		/// </summary>
		public void ShowInbox()
		{
			try
			{
				if (IsInboxEnabled)
					Galmeria.GalmeriaService.ShowInbox();
			}
			catch (Exception ex)
			{
				Log.Error("Fail to show galmeria inbox", ex);
			}
		}

		/// <summary>
		/// On a background task, asks the SDK for messages after the last known id (an empty string
		/// when there is none), then fires the messages-update callback of the observer held by the
		/// SDK's Setup.
		/// </summary>
		public void RefreshInbox()
		{
			TaskUtils.Run(() =>
			{
				try
				{
					if (IsInboxEnabled)
					{
						Galmeria.GalmeriaManager.GetMessages(Galmeria.GalmeriaManager.LastMessageID_V3 ?? string.Empty);
						Galmeria.Asyncs.Setup.Instance.GetmObserver().OnMessagesUpdateCompleted();
					}
				}
				catch (Exception ex)
				{
					Log.Error("Fail to refresh galmeria inbox", ex);
				}
			});
		}

		public string GetCouponToken() { return _couponToken; }

		/// <summary>
		/// Diffs remote and local tags; e.g. remote {a,b} and local {b,c} add c and remove a.
		/// Errors are logged and the returned task still completes normally.
		/// </summary>
		public Task SyncDeviceTags(bool isSocialNetwork, bool isPayer, bool isOneWeekSinceLastPayment, LoyaltyStatus loyaltyStatus, string userId)
		{
			return TaskUtils.Run(() =>
			{
				try
				{
					var remoteTags = GetDeviceTags();
					var localTags = NotificationTags.GetTags(isSocialNetwork, isPayer, isOneWeekSinceLastPayment, loyaltyStatus, userId);

					Log.Debug(string.Format("Remote tags = {0}, Local tags = {1}", string.Join(", ", remoteTags), string.Join(", ", localTags)));

					var toAddId = localTags.Where(r => !remoteTags.Contains(r)).ToArray();
					var toRemoveId = remoteTags.Where(r => !localTags.Contains(r)).ToArray();

					Log.Debug(string.Format("SyncDeviceTags: Adding Tags = {0}, Removing Tags = {1}", string.Join(", ", toAddId), string.Join(", ", toRemoveId)));

					bool result = UpdateDeviceTags(toAddId, toRemoveId);

					if (result)
						Log.Debug("SyncDeviceTags: Success");
					else
						Log.Warn("SyncDeviceTags: Failed");
				}
				catch (Exception ex)
				{
					Log.Error("Fail to sync tags on galmeria", ex);
				}
			});
		}

		/// <summary>
		/// Sets the device alias to userId, then uploads string, numeric and date custom fields
		/// from index-aligned key and value arrays; one exception stops the remaining uploads.
		/// </summary>
		public Task SetupCustomFields(Shared.API.Model.Lobby.GetUserInfoResponse userInfo, LoyaltyService loyalty, string userId)
		{
			return TaskUtils.Run(() =>
			{
				try
				{
					var alias = Galmeria.Api.Alias.GalmeriaAliasAPI.Instance.SetDeviceAlias(userId);

					NotificationCustomFields.UpdateInfo(userInfo, loyalty, userId, _deviceInfo.ApplicationVersion);
					var dictionaryKeys = NotificationCustomFields.StringKeys;
					var dictionaryVal = NotificationCustomFields.StringValues;
					if (dictionaryKeys.Length > 0)
					{
						for (int i = 0; i < dictionaryKeys.Length; i++)
							Galmeria.GalmeriaService.SetCustomField(dictionaryKeys[i].ToString(), dictionaryVal[i].ToString());
						Log.Info("String Custom Fields succesfully inited");
					}

					var numericKeys = NotificationCustomFields.NumericKeys;
					var numericValues = NotificationCustomFields.NumericValues;
					if (numericKeys.Length > 0)
					{
						for (int i = 0; i < numericKeys.Length; i++)
						{
							// Converted to long and wrapped as java.lang.Long, so the SDK receives
							// a numeric Java value rather than a string.
							var value = (Java.Lang.Long) (Java.Lang.Object) ((long) numericValues[i]);
							Galmeria.GalmeriaService.SetCustomField(numericKeys[i].ToString(), value);
						}
						Log.Info("Numeric Custom Fields succesfully inited");
					}

					var dateKeys = NotificationCustomFields.DateKeys;
					var dateValues = NotificationCustomFields.DateValues;
					if (dateKeys.Length > 0)
					{
						for (int i = 0; i < dateKeys.Length; i++)
							Galmeria.GalmeriaService.SetCustomField(dateKeys[i].ToString(), dateValues[i].ToString());
						Log.Info("Date Custom Fields succesfully inited");
					}

					// The alias result is logged only after all fields have been sent.
					if (alias)
						Log.Debug("SetDeviceAlias: Success");
					else
						Log.Warn("SetDeviceAlias: Failed");
				}
				catch (Exception ex)
				{
					Log.Error("Fail to set device alias on galmeria", ex);
				}
			});
		}

		/// <summary>
		/// An empty or missing token leaves _registeredForPush false. Any failure, including a Play
		/// Services error or a cancelled attempt, is only logged, and the inbox flag and token stay
		/// unset.
		/// </summary>
		private async Task InitializeInternal()
		{
			try
			{
				var registrationToken = await RegisterForPushInternal();
				_deviceToken = registrationToken;
				_registeredForPush = !string.IsNullOrEmpty(registrationToken);
				_isInboxEnabledOnGalmeria = Galmeria.GalmeriaManager.IsInboxEnabled;
				// Raised after every successful registration, even when the value has not changed.
				IsInboxEnabledChanged.Invoke(IsInboxEnabled);
				ReportApplicationActive();
			}
			catch (Exception ex)
			{
				Log.Error("Failed to register for push", ex);
			}
		}

		private Task<string> RegisterForPushInternal()
		{
			// Cancel previous registration
			_registrationTcs?.TrySetCanceled();

			_registrationTcs = new TaskCompletionSource<string>();

			// Without Play Services the task faults at once and the SDK init is never started.
			if(!GooglePlayServicesChecker.CheckPlayServices(_activity))
			{
				_registrationTcs.SetException(new Exception("Google Play Services error"));
				return _registrationTcs.Task;
			}
		
			// Starts SDK initialization with the shared observer; its RegistrationCompleted
			// callback later completes _registrationTcs.
			new InitAsync(_activity.ApplicationContext,
				_settings.SdkKey,
				_settings.SecretKey,
				_activity.ComponentName.ClassName,
				true,
				_galmeriaObserver).Execute((Java.Lang.Object[])null);

			Galmeria.GalmeriaManager.PushEnabled_V3 = _settings.NotificationsEnabled;

			// If app was already registered previously, invoke OnRegistrationCompleted manually
			if (Galmeria.GalmeriaManager.AppId_V3.LongValue() != 0)
				OnRegistrationCompleted();

			return _registrationTcs.Task;
		}

		/// <summary>
		/// Takes the registration id from the SDK's shared preferences, defaulting to an empty
		/// string. The Try methods make repeated callbacks harmless.
		/// </summary>
		private void OnRegistrationCompleted()
		{
			if (_registrationTcs != null)
			{
				try
				{
					var regId = Galmeria.GalmeriaManager.GetSharedPreferences(_activity.ApplicationContext).GetString("registration_values_pt", string.Empty);
					_registrationTcs.TrySetResult(regId);
				}
				catch (Exception ex)
				{
					Log.Error($"Could not get 'registration_values_pt'.", ex);
					_registrationTcs.TrySetException(ex);
				}
			}
		}

		private void OnMessagesUpdateCompleted()
		{
			UnreadMessagesChanged(UnreadMessages);
		}

		private void OnNotificationsEnabledChanged(bool enabled)
		{
			Galmeria.GalmeriaManager.PushEnabled_V3 = enabled;
		}

		/// <summary>
		/// Foreground pushes are ignored when notifications are off; otherwise the inbox is
		/// refreshed and any coupon is raised with needToSave true.
		/// </summary>
		private void OnPushNotificationReceived(Intent intent)
		{
			if(!_settings.NotificationsEnabled)
				return;

			RefreshInbox();

			// Check if push has coupon message
			TryHandlePushWithCoupon(intent, needToSave: true);
		}

		private void OnApplicationPause()
		{
			_pushBroadcastReceiverRegistration.Unregister();
		}

		private void OnApplicationResume()
		{
			_pushBroadcastReceiverRegistration.Register();
			ReportApplicationActive();
		}

		/// <summary>
		/// Reports only when push registration produced a token and the SDK has a non-zero app id;
		/// the call runs in the background and its failure is only logged.
		/// </summary>
		private void ReportApplicationActive()
		{
			if (_registeredForPush && Galmeria.GalmeriaManager.AppId_V3.LongValue() != 0)
			{
				Log.Info("Reporting application active...");

				Action action = () =>
				{
					try
					{
						var res = Galmeria.GalmeriaManager.Client.ReportApplicationActive_V3(1);
						Log.Info($"Result from ReportApplicationActive_V3 = {res}");
					}
					catch (Exception ex)
					{
						Log.Warn("Failed to report application activate", ex);
					}
				};
				TaskUtils.Run(action);
			}
			else
			{
				Log.Info($"Skip reporting application active. Registered for push = {_registeredForPush}, AppId_V3 = {Galmeria.GalmeriaManager.AppId_V3.LongValue()}");
			}
		}

		private void OnApplicationClosing()
		{
			_pushBroadcastReceiverRegistration.Unregister();
		}

		private void OnGameResume()
		{
			UnreadMessagesChanged(UnreadMessages);
		}

		/// <summary>
		/// Disabled notifications drop the intent without buffering it. Before readiness only the
		/// latest intent is kept and earlier ones are overwritten. After readiness the intent is
		/// handled once.
		/// </summary>
		private void HandleIntent(Intent intent)
		{
			if(!_settings.NotificationsEnabled)
				return;

			if (!_readyForRichMessage)
			{
				_lastIntent = intent;
				return;
			}

			_lastIntent = null;

			if (IsInboxEnabled)
			{
				// Both extras are added by GalmeriaPush.SendNotification; their presence marks an
				// intent that came from a notification built there.
				if (intent.HasExtra("messageId") && intent.HasExtra("hasMessage"))
				{
					// Opens the inbox message screen with ClearTop and forwards all of the
					// notification's extras to it.
					var loadMessageIntent = new Intent(_activity, typeof(InboxMessage));
					loadMessageIntent.SetFlags(ActivityFlags.ClearTop);
					loadMessageIntent.PutExtras(intent.Extras);
					_activity.StartActivity(loadMessageIntent);
				}
				else
				{
					RefreshInbox();
				}
			}

			// Runs whatever the inbox state is, with needToSave false.
			TryHandlePushWithCoupon(intent);
			if (intent.HasExtra("OPENED_FROM_NOTIFICATION"))
			{
				try
				{
					Galmeria.GalmeriaService.ParseExtraFields(intent.Extras);
				}
				catch (Exception ex)
				{
					Log.Error("Galmeria fail to parse extra fields", ex);
				}
			}
		}

		/// <summary>
		/// Returns true only for a non-empty token; otherwise the stored token is cleared and no
		/// event is raised.
		/// </summary>
		private bool TryHandlePushWithCoupon(Intent intent, bool needToSave = false)
		{
			_couponToken = GetCouponToken(intent);
			if (string.IsNullOrEmpty(_couponToken))
				return false;

			CouponReceived(_couponToken, needToSave);
			return true;
		}

		private string GetCouponToken(Intent intent)
		{
			if (intent != null && intent.HasExtra("apx_dpl"))
				return intent.Extras.GetString("apx_dpl");

			return null;
		}

		/// <summary>
		/// Treats a null SDK list as empty and drops null entries, so the diff in SyncDeviceTags
		/// never sees null.
		/// </summary>
		private string[] GetDeviceTags()
		{
			var list = Galmeria.GalmeriaService.DeviceTags;
			if (list == null)
				list = new string[0];

			return list.Where(t => t != null).ToArray();
		}

		/// <summary>
		/// Empty lists skip their call and count as success; the result is true only if every call
		/// made returns true.
		/// </summary>
		private bool UpdateDeviceTags(string[] tagsToAdd, string[] tagsToRemove)
		{
			bool result = true;

			if (tagsToAdd.Length > 0)
				result &= Galmeria.Api.Tags.GalmeriaTagsAPI.Instance.AddTagsToDevice(new System.Collections.Generic.List<string>(tagsToAdd));

			if (tagsToRemove.Length > 0)
				result &= Galmeria.Api.Tags.GalmeriaTagsAPI.Instance.RemoveTagsFromDevice(new System.Collections.Generic.List<string>(tagsToRemove));

			return result;
		}

		/// <summary>
		/// Turns the SDK's Java observer callbacks into C# events; this service subscribes only to
		/// registration completion and message updates.
		/// </summary>
		internal class GalmeriaObserver : Java.Lang.Object, Galmeria.IGalmeriaObserver
		{
			public event Action MessagesUpdateCompleted = () => {};
			public event Action RegistrationCompleted = () => {};
			public event Action RegistrationFailed = () => {};
			public event Action GeoRegistrationFailed = () => {};

			public void OnMessagesUpdateCompleted() { MessagesUpdateCompleted(); }
			public void OnRegistrationCompleted() { RegistrationCompleted(); }
			public void OnRegistrationFailure() { RegistrationFailed(); }
			public void OnGeoRegistrationFailure() { GeoRegistrationFailed(); }
		}

		internal class PushInForegroundBroadcastReceiver : global::Android.Content.BroadcastReceiver
		{
			public event Action<Intent> PushNotificationReceived = c => {};

			/// <summary>
			/// Pushes with another action are ignored. The finally block aborts the broadcast even
			/// if a handler throws, so lower-priority receivers never get it.
			/// </summary>
			public override void OnReceive(Context context, Intent intent)
			{
				if(intent.Action != NotificationConstants.GetIntentPushMessage(context))
					return;

				try{
					PushNotificationReceived(intent);
				}finally {
					InvokeAbortBroadcast();
				}
			}

			/// <summary>
			/// Calls are removed at compile time unless DEV_BUILD is defined.
			/// </summary>
			[System.Diagnostics.Conditional("DEV_BUILD")]
			void ShowAlert(Context context, string message)
			{
				Toast.MakeText(context, message, ToastLength.Short).Show();
			}
		}
	}
}
