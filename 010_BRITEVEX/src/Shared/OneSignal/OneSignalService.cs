/*
 * Implements INotificationService on OneSignal. The first Initialize either registers for push or
 * turns the subscription off, based on the NotificationsEnabled setting. Registration is awaited
 * through a TaskCompletionSource that the OneSignal ids callback completes. Later changes to the
 * setting flip the subscription through the ValueChanged handler until Dispose unhooks it. The
 * service also sends user data to OneSignal as tags, and turns the "one_dpl" value of an opened
 * notification into a coupon token and an OnCouponRecieved event. The inbox members are fixed:
 * inbox off, zero unread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Notifications;
using XLog;
using Android.OS;
using Com.OneSignal;
using OSNotification = Com.OneSignal.OSNotification;
using OSNotificationOpenedResult = Com.OneSignal.OSNotificationOpenedResult;
using OSNotificationPayload = Com.OneSignal.OSNotificationPayload;

namespace BRITEVEX.Shared.OneSignal
{
	public class OneSignalService : INotificationService
	{
		protected static readonly Logger Log = LogManager.Default.GetLogger ("OneSignalService");
		protected readonly OneSignalSettings _settings;
		private readonly IThreadEnvironment _osThreadEnvironment;
		private readonly TaskFactory _factory;
		private readonly IDeviceInfo _deviceInfo;
		private readonly DeeplinkingService _deeplinkingService;

		public OneSignalService(
			IThreadEnvironment osThreadEnvironment,
			OneSignalSettings settings,
			BRITEVEX.Shared.Settings.ApplicationSettingsProvider provider,
			IDeviceInfo deviceInfo,
			DeeplinkingService deeplinkingService)
		{
			_osThreadEnvironment = osThreadEnvironment;
			// All OneSignal registration and unsubscribe work is started through this factory.
			_factory = osThreadEnvironment.GetFactory();
			_settings = settings;
			_deviceInfo = deviceInfo;
			_deeplinkingService = deeplinkingService;

			// This initial source is never completed. The first RegisterForPushInternal cancels it
			// and replaces it.
			_registrationTcs = new TaskCompletionSource<string>();
			_settings.NotificationsEnabled.ValueChanged += OnNotificationsEnabledValueChanged;
		}

		public string DeviceToken
		{
			get
			{
				return _deviceToken;
			}
		}
		#region INotificationService implementation

		public bool IsInboxEnabled
		{
			get
			{
				return false;
			}
		}

		public bool RegisteredForPush
		{
			get
			{
				return _registeredForPush;
			}
		}

		public string SupplierToken
		{
			get
			{
				return _settings.SdkKey;
			}
		}

		public bool Supported
		{
			get
			{
				return true;
			}
		}

		public int UnreadMessages
		{
			get
			{
				return 0;
			}
		}

		public event Action<string, bool> CouponReceived;

		public event Action<bool> IsInboxEnabledChanged;

		public event Action<int> UnreadMessagesChanged;

		public void Dispose()
		{
			_settings.NotificationsEnabled.ValueChanged -= OnNotificationsEnabledValueChanged;
		}

		public string GetCouponToken()
		{
			return _couponToken;
		}

		public async Task Initialize()
		{
			// The first call's task is cached, so later calls await the same registration instead
			// of starting another.
			_initializeTask = _initializeTask ?? InitializeInternal();
			await _initializeTask.ConfigureAwait(false);
		}

		public void RefreshInbox()
		{
		}

		private void UpdateStringValues(object[] keys, object[] values)
		{
			for(int index = 0; index < keys.Length; index++)
			{
				// Each tag is sent separately, with the key uppercased (for example "country"
				// becomes "COUNTRY"). A value that isn't a string throws on the cast and ends the
				// whole update in SetupCustomFields' catch.
				Com.OneSignal.OneSignal.SendTag(keys[index].ToString().ToUpper(), (String) values[index]);
			}
		}

		private void UpdateNumericValues(object[] keys, double[] values)
		{
			// The loop bound is the count of NotificationCustomFields.NumericKeys, which is the
			// same array the caller passes as keys.
			var valuesCount = NotificationCustomFields.NumericKeys.Count();

			for(int index = 0; index < valuesCount; index++)
			{
				Com.OneSignal.OneSignal.SendTag(keys[index].ToString().ToUpper(), values[index].ToString());
			}
		}

		private void UpdateDateValues(object[] keys, object[] values)
		{
			for(int index = 0; index < keys.Length; index++)
			{
				Com.OneSignal.OneSignal.SendTag(keys[index].ToString().ToUpper(), values[index].ToString());
			}
		}

		public Task SetupCustomFields(GetUserInfoResponse userInfo, LoyaltyService loyalty, string userId)
		{
			// Any exception is logged and swallowed, so the returned task completes normally even
			// when tags weren't sent.
			return TaskUtils.Run(
				() =>
                {
                    try
					{
						Log.Info("Setup custom fields for Push notifications");
						// UpdateInfo must run first, because it fills the static key and value
						// arrays read by the next three calls.
						NotificationCustomFields.UpdateInfo(userInfo, loyalty, userId, _deviceInfo.ApplicationVersion);
						UpdateStringValues(NotificationCustomFields.StringKeys, NotificationCustomFields.StringValues);
						UpdateNumericValues(NotificationCustomFields.NumericKeys, NotificationCustomFields.NumericValues);
						UpdateDateValues(NotificationCustomFields.DateKeys, NotificationCustomFields.DateValues);
					}
					catch(Exception e)
					{
						Log.Error("Impossible to setup custom fields in Push Notifications. " + e.Message);
					}
				});
		}

		public void ShowInbox()
		{
		}

		public void ShowPendingRichMessage()
		{
		}

		private string[] GetDeviceTags()
		{
			List<string> deviceTags = new List<string>();
			// The result holds only the keys the callback has added by the time the filter below
			// runs.
			Com.OneSignal.OneSignal.GetTags((tags) =>
			{
				deviceTags.AddRange(tags.Keys);
			});
			return deviceTags.Where(t => t != null).ToArray(); 
		}

		private bool UpdateDeviceTags(string[] tagsToAdd, string[] tagsToRemove)
		{
			var tagsUpdated = false;
			if(tagsToAdd.Length > 0)
			{
				var addTags = new Dictionary<string, string>();
			
				foreach(var tagToAdd in tagsToAdd)
				{
					// Each tag uses its name as its value. A duplicate name throws
					// ArgumentException from Dictionary.Add before anything is sent.
					addTags.Add(tagToAdd, tagToAdd);
				}
				Com.OneSignal.OneSignal.SendTags(addTags);
				tagsUpdated = true;
			}

			if(tagsToRemove.Length > 0)
			{
				var tagsToRemoveList = new List<string>(tagsToRemove);	
				Com.OneSignal.OneSignal.DeleteTags(tagsToRemoveList);
				tagsUpdated = true;
			}
			// True if anything was added or deleted. False when both arrays are empty.
			return tagsUpdated;
		}

		public Task SyncDeviceTags(bool isSocialNetwork, bool isPayer, bool isOneWeekSinceLastPayment, LoyaltyStatus loyaltyStatus, string userId)
		{
			return TaskUtils.Run(
				() =>
                {
                    try
					{
						// Bool values go as "True" or "False". LOGIN is sent as "FB" for
						// social-network logins and "SA" otherwise.
						Com.OneSignal.OneSignal.SendTag(PU, isPayer.ToString());
						Com.OneSignal.OneSignal.SendTag(LOGIN, isSocialNetwork ? FB : SA);
						var oneWeekSincePaymentAsString = isOneWeekSinceLastPayment.ToString();
						Com.OneSignal.OneSignal.SendTag(ONE_WEEK_SINCE_LAST_PAYMENT, oneWeekSincePaymentAsString);
						Com.OneSignal.OneSignal.SendTag(USER_ID, userId);
						
					}
					catch (System.Exception e)
					{
						Log.Error("Fail to sync tags on OneSignal", e);
					}
				});
		}

		#endregion
		#region Private methods

		private Task InitializeInternal()
		{
			// Reads the setting once, at first initialization. Later changes go through
			// OnNotificationsEnabledValueChanged.
			return SetupPush(_settings.NotificationsEnabled.Value);
		}

		private async Task SetupPush(bool notificationsEnabled)
		{
			// Register for push notifications in case push is already enabled in the settings
			// or update device status if push is changed
			if(notificationsEnabled)
			{
				try
				{
					// If a newer registration cancels this one, the OperationCanceledException is
					// swallowed and the token and flag stay unchanged.
					var registrationId = await RegisterForPushInternal();
					// Stores the OneSignal player id from the ids callback, not its pushToken
					// argument. The service counts as registered only when that id is non-empty.
					_deviceToken = registrationId;
					_registeredForPush = !string.IsNullOrEmpty(registrationId);
				}
				catch(OperationCanceledException)
				{
				}
				catch(Exception ex)
				{
					Log.Error("Failed to register for push", ex);
				}
			}
			else
			{
				UnregisterForPush();
			}
		}

		private Task<string> RegisterForPushInternal()
		{
			// Cancels any pending registration so its awaiting SetupPush exits quietly.
			var prevTcs = _registrationTcs;
			if(prevTcs != null)
				prevTcs.TrySetCanceled();

			var tcs = new TaskCompletionSource<string>();
			// Must be set before RegisterForPush, which captures _registrationTcs for its
			// callback.
			_registrationTcs = tcs;
			RegisterForPush();
			// The IDs callback set up in RegisterForPush completes this source, unless a later
			// call cancels it first.
			return tcs.Task;
		}

		/// <summary>
		/// Starts OneSignal with auto-prompt off and in-app launch URLs on, installs the two
		/// handlers, then registers the ids callback and requests push registration.
		/// </summary>
		private static void RegisterInOneSignal(string sdkKey, string googleId, Com.OneSignal.OneSignal.NotificationReceived notificationReceivedDelegate, Com.OneSignal.OneSignal.NotificationOpened notificationOpenedDelegate, Com.OneSignal.OneSignal.IdsAvailableCallback idsAvailableCallback)
		{
			Com.OneSignal.OneSignal
				.StartInit(sdkKey, googleId)
				.Settings(new Dictionary<string, bool>()
			{
					{ "kOSSettingsKeyAutoPrompt", false },
					{ "kOSSettingsKeyInAppLaunchURL", true }
				})
				.HandleNotificationReceived(notificationReceivedDelegate)
				.HandleNotificationOpened(notificationOpenedDelegate)
				.EndInit();

			Com.OneSignal.OneSignal.IdsAvailable(idsAvailableCallback);
			Com.OneSignal.OneSignal.RegisterForPushNotifications();
		}

		private void RegisterForPush()
		{

			Log.Info("RegisterForPush()");
			// Captured locally so this registration's callback completes only its own source. If a
			// later call has replaced and cancelled it, TrySetResult does nothing.
			var registrationTcs = _registrationTcs;
			_factory.StartNew(() =>
			{
				try
				{
					Com.OneSignal.OneSignal.NotificationReceived notificationReceivedDelegate =
						(OSNotification notification) =>
					{
						try
						{
							Log.Info("OneSignal Notification Received: " + notification.payload.body);
						}
						catch(System.Exception ex)
						{
							Log.Info(ex.StackTrace);
						}
					};

					Com.OneSignal.OneSignal.NotificationOpened notificationOpenedDelegate =
						(OSNotificationOpenedResult result) =>
					{
						try
						{
							Log.Info("OneSignal Notification opened: " + result.notification.payload.body);
							// A null payload or missing additionalData throws here and is only
							// logged.
							HandleCouponPush(result.notification.payload.additionalData);
						}
						catch(System.Exception ex)
						{
							Log.Info(ex.StackTrace);
						}
					};

					Com.OneSignal.OneSignal.IdsAvailableCallback idsAvailableCallback =
						(playerId, pushToken) =>
					{
						// Completes the awaited registration, raises the event, then reapplies the
						// current NotificationsEnabled setting to the subscription.
						registrationTcs?.TrySetResult(playerId);
						OnRegisteredForPushNotifications?.Invoke();
						OnNotificationsEnabledValueChanged(_settings.NotificationsEnabled);
					};
					
					Com.OneSignal.OneSignal.IdsAvailableCallback callback = idsAvailableCallback;
					RegisterInOneSignal(_settings.SdkKey, _settings.GoogleId, notificationReceivedDelegate, notificationOpenedDelegate, callback);
				}
				catch(Exception ex)
				{
					Log.Error("OneSignal didn't initialized", ex);
				}
			});
		}

		/// <summary>
		/// Static so it can run without an instance. It initializes OneSignal with no-op handlers
		/// and turns the subscription off once ids are available.
		/// </summary>
		public static void Unregister(string sdkKey, string googleId)
		{
			try
			{
				Com.OneSignal.OneSignal.NotificationReceived notificationReceivedDelegate = (OSNotification notification) => { };

				Com.OneSignal.OneSignal.NotificationOpened notificationOpenedDelegate = (OSNotificationOpenedResult result) => { };

				Com.OneSignal.OneSignal.IdsAvailableCallback idsAvailableCallback = (playerId, pushToken) =>
				{
					try
					{
						Com.OneSignal.OneSignal.SetSubscription(false);
					}
					catch(Exception ex)
					{
						Log.Error("OneSignal can't unsubscribe", ex);
					}
				};
				
				RegisterInOneSignal(sdkKey, googleId, notificationReceivedDelegate, notificationOpenedDelegate, idsAvailableCallback);
			}
			catch(Exception ex)
			{
				Log.Error("OneSignal didn't initialized", ex);
			}
		}

		public event Action OnRegisteredForPushNotifications;
		public event Action OnUnregisteredFromPushNotifications;
		public event Action<string> OnCouponRecieved;

		private void UnregisterForPush()
		{
			Log.Info("UnregisterForPush()");
			_factory.StartNew(() =>
			{
				Com.OneSignal.OneSignal.SetSubscription(false);
				// The event fires only after SetSubscription(false) returns without throwing.
				OnUnregisteredFromPushNotifications?.Invoke();
			});

		}

		private void OnNotificationsEnabledValueChanged(bool notificationsEnabled)
		{
			try
			{
				// Any exception from SetSubscription is ignored, so a failed toggle leaves no
				// trace.
				Com.OneSignal.OneSignal.SetSubscription(notificationsEnabled);
			}
			catch(Exception)
			{
			}
		}

		private void HandleCouponPush(Dictionary<string, object> additionalData)
		{
			// Each opened notification replaces _launchOptions. Without "one_dpl", the previous
			// coupon token is kept. For example, {"one_dpl": "abc"} sets the token to "abc" and
			// raises OnCouponRecieved("abc").
			_launchOptions = additionalData;
			if(_launchOptions.ContainsKey("one_dpl"))
			{
				_couponToken = _launchOptions ["one_dpl"].ToString();
				OnCouponRecieved?.Invoke(_couponToken);
			}
		}

		public void ProcessCoupon(string url, bool isActive)
		{
            _deeplinkingService.AppendLink(url, LinkType.Active);
		}
		#endregion
		#region Privates Fiedls

		private Task _initializeTask;
		private bool _registeredForPush;
		private string _deviceToken;
		/// <summary>
		/// The registration currently awaited by SetupPush. Each new registration replaces it.
		/// </summary>
		private TaskCompletionSource<string> _registrationTcs;
		private Dictionary<string, object> _launchOptions;
		private string _couponToken;
		private const string PU = "PU";				
		private const string LOGIN = "LOGIN";
		private const string ONE_WEEK_SINCE_LAST_PAYMENT = "ONE_WEEK_SINCE_LAST_PAYMENT";
		private const string USER_ID = "USER_ID";
		private const string SA = "SA";
		private const string FB = "FB";
		private const string MAIL = "MAIL";
		#endregion
	}
}
