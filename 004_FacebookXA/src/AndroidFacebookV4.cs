using Android.Content;
using Android.Runtime;
using Facebook.Common;
using Facebook.Common.Exceptions;
using Facebook.Common.Model;
using Facebook.XA.Callbacks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Facebook;
using Xamarin.Facebook.AppLinks;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Share;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;

namespace Facebook.XA
{
	public class AndroidFacebookV4 : IFacebook, IDisposable
	{
		public string Api { get; } = "2.5";
		public AndroidFacebookV4(Android.App.Activity activity, IActivityLifecycle lifecycle, FacebookSettings settings, IFacebookApi facebookApi)
		{
			Log.Info("Creating");

			// Initialize must have completed first. Otherwise construction fails at once.
			if (!FacebookSdk.IsInitialized)
				throw new Facebook.Common.Exceptions.FacebookException("You should call AndroidFacebookV4.Initialize before");

			_activity = activity;
			_lifecycle = lifecycle;
			_settings = settings;
			_facebookApi = facebookApi;

			_loginBehavior = LoginBehavior.NativeWithFallback;

			FacebookSdk.ApplicationId = _settings.AppId;

#if DEBUG
			FacebookSdk.IsDebugEnabled = true;
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.AppEvents);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.Cache);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.DeveloperErrors);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.GraphApiDebugInfo);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.GraphApiDebugWarning);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.IncludeAccessTokens);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.IncludeRawResponses);
			FacebookSdk.AddLoggingBehavior(LoggingBehavior.Requests);
#endif

			// All login, share and invite callbacks share this one manager. OnActivityResult
			// forwards results to it.
			_callbackManager = CallbackManagerFactory.Create();

			SubscribeToLifecycleEvents();
		}

		public static void Initialize(Context context)
		{
            var callback = new InitializeCallback(() =>
                {
                    Log.Info("Facebook SDK Initialized");
                });
			
			FacebookSdk.SdkInitialize(context, callback);
		}

		/// <summary>
		/// Unsubscribing stops activity results from reaching the callback manager, so dialogs
		/// still open after disposal never complete.
		/// </summary>
		public void Dispose()
		{
			Log.Info("Disposing");
			UnsubscribeFromLifecycleEvents();
		}

		public event Func<Task> DialogOpened
		{
			add { _dialogOpened.Fired += value; }
			remove { _dialogOpened.Fired -= value; }
		}

		public event Func<Task> DialogClosed
		{
			add { _dialogClosed.Fired += value; }
			remove { _dialogClosed.Fired -= value; }
		}

		/// <summary>
		/// Returns an empty array before sign-in and after Logout, never null.
		/// </summary>
		public string[] GrantedPermissions { get { return _currentPermissions ?? new string[0]; } }
		public Task<bool> HasPermission(string permission)
		{
			// This checks only for a live session. The answer comes from the cached list, not from
			// the token or the server.
			CheckSessionAndPermission();

			return Task.FromResult(GrantedPermissions.Contains(permission));
		}

		public async Task<FacebookUser> Authenticate(string[] permissions = null, bool ignoreCachedToken = false)
		{
			// With no rights given, sign-in falls back to the basic profile right.
			if (permissions == null || permissions.Length == 0)
				permissions = new[] { "public_profile" };

			var readPermissions = Permissions.GetRead(permissions);
			var writePermissions = Permissions.GetWrite(permissions);

			Log.Info(String.Format("Authenticate with permissions read = [{0}], write = [{1}]", String.Join(", ", readPermissions), String.Join(", ", writePermissions)));

			// A cached, unexpired token skips the dialog entirely unless ignoreCachedToken is set.
			// In that case no write rights are requested here, even if the token lacks them.
			var currentAccessToken = AccessToken.CurrentAccessToken;
			if (currentAccessToken != null && !currentAccessToken.IsExpired && !ignoreCachedToken)
			{
				Log.Info(String.Format("Access token exists. GrantedPermissions = [{0}], DeclinedPermissions = [{1}]", String.Join(", ", currentAccessToken.Permissions), String.Join(", ", currentAccessToken.DeclinedPermissions)));
				_currentPermissions = currentAccessToken.Permissions.ToArray();
			}
			else
			{
				// Read rights come from the first login dialog. The SDK delivers the outcome
				// through the callback manager, which is fed from OnActivityResult, so the
				// lifecycle subscription must be in place before this runs.
				var loginResult = await OpenDialog(() => AsyncUtil.Asynchronize<FacebookCallback<LoginResult>, LoginResult>(new FacebookCallback<LoginResult>(), (FacebookCallback<LoginResult> clb) =>
				{					
					LoginManager.Instance.RegisterCallback(_callbackManager, clb);                    
					LoginManager.Instance.SetLoginBehavior(_loginBehavior).LogInWithReadPermissions(_activity, readPermissions);
				}));

				_currentPermissions = loginResult.AccessToken.Permissions.ToArray();
				Log.Info(String.Format("Logined successfully. GrantedPermissions = [{0}], DeclinedPermissions = [{1}], RecentlyGrantedPermissions = [{2}], RecentlyDeniedPermissions = [{3}]",
					String.Join(", ", loginResult.AccessToken.Permissions), String.Join(", ", loginResult.AccessToken.DeclinedPermissions),
					String.Join(", ", loginResult.RecentlyGrantedPermissions), String.Join(", ", loginResult.RecentlyDeniedPermissions)));

				// Publish rights are requested in a second dialog only when some are neither
				// granted nor declined. For example, with ["publish_actions"] requested and
				// "publish_actions" in the token's declined list, the count is 1 and no second
				// dialog opens, so a declined right is not asked for again.
				if (writePermissions.Any() && _currentPermissions.Concat(loginResult.AccessToken.DeclinedPermissions).Intersect(writePermissions).Count() < writePermissions.Length)
				{
					Log.Info(String.Format("Requesting new write permissions [{0}]", String.Join(", ", writePermissions)));

					try
					{
						// A cancelled publish request is swallowed, so sign-in still succeeds with
						// read rights only. Any other failure propagates to the caller.
						await RequestNewPermissions(writePermissions);
					}
					catch (FacebookUserCancelledException)
					{
					}
				}
			}

			// Every sign-in path ends by loading the profile, which also refreshes
			// _currentPermissions from the server.
			return await GetMe();;
		}

		public async Task<HashSet<string>> RequestNewPermissions(IEnumerable<string> permissions)
		{
			var pm = permissions.ToArray();
			var readPermissions = Permissions.GetRead(pm);
			var writePermissions = Permissions.GetWrite(pm);

			// Read and publish rights go through separate dialogs, read first. A cancel in either
			// one rethrows, so a cancelled read dialog means the publish dialog is never shown.
			if (readPermissions.Length > 0)
			{
				try
				{
					var loginResult = await OpenDialog(() => AsyncUtil.Asynchronize<FacebookCallback<LoginResult>, LoginResult>(new FacebookCallback<LoginResult>(), (FacebookCallback<LoginResult> clb) =>
					{

						LoginManager.Instance.RegisterCallback(_callbackManager, clb);
						LoginManager.Instance.SetLoginBehavior(_loginBehavior).LogInWithReadPermissions(_activity, readPermissions);
					}));

					_currentPermissions = loginResult.AccessToken.Permissions.ToArray();
				}
				catch (FacebookUserCancelledException ex)
				{
					Log.Info("Read permission request canceled.", ex);
					throw;
				}
			}

			if (writePermissions.Length > 0)
			{
				try
				{
					var loginResult = await OpenDialog(() => AsyncUtil.Asynchronize<FacebookCallback<LoginResult>, LoginResult>(new FacebookCallback<LoginResult>(), (FacebookCallback<LoginResult> clb) =>
					{
						LoginManager.Instance.RegisterCallback(_callbackManager, clb);
						LoginManager.Instance.SetLoginBehavior(_loginBehavior).LogInWithPublishPermissions(_activity, writePermissions);
					}));				

					_currentPermissions = loginResult.AccessToken.Permissions.ToArray();
				}
				catch (FacebookUserCancelledException ex)
				{
					Log.Info("Write permission request canceled.", ex);
					throw;					
				}
			}

			// The returned set is read from the SDK's current token, not from _currentPermissions.
			// With both arrays empty, it is just the existing token's rights.
			return new HashSet<string>(AccessToken.CurrentAccessToken.Permissions);
		}

		public Task Logout()
		{
			_currentPermissions = null;
			LoginManager.Instance.LogOut();
			return Task.FromResult(Unit.Nothing);
		}

		public async Task<FacebookUser> GetMe()
		{
			CheckSessionAndPermission();

			var me = await _facebookApi.GetMe(AccessToken.CurrentAccessToken.Token);

			// The server's list replaces the locally cached rights, so GrantedPermissions reflects
			// what the server reported last.
			_currentPermissions = me.Permissions;
			me.AccessToken = AccessToken.CurrentAccessToken.Token;

			return me;
		}

		public async Task<IEnumerable<FacebookFriend>> GetFriends()
		{
			// The right is checked twice: first locally against the token, then remotely, because
			// the cached token list can disagree with the server.
			CheckSessionAndPermission("user_friends");
			await _facebookApi.CheckRemotePermission(AccessToken.CurrentAccessToken.Token, "user_friends");

			return await _facebookApi.GetFriends(AccessToken.CurrentAccessToken.Token);
		}

		public async Task<IEnumerable<FacebookFriend>> GetInvitableFriends(IEnumerable<string> excludedIds)
		{
			CheckSessionAndPermission("user_friends");
			await _facebookApi.CheckRemotePermission(AccessToken.CurrentAccessToken.Token, "user_friends");

			return await _facebookApi.GetInvitableFriends(AccessToken.CurrentAccessToken.Token, excludedIds);
		}

		public Task<IEnumerable<string>> GetCurrentPermissionsAsync()
		{
			CheckSessionAndPermission();

			return _facebookApi.GetCurrentPermissions(AccessToken.CurrentAccessToken.Token);
		}

		public Task PostToWall(string title, string caption, string description, string imageUrl, string objectUrl, string actionLink)
		{
			CheckSessionAndPermission("publish_actions");

			return _facebookApi.PostToWall(AccessToken.CurrentAccessToken.Token, 
				                          title, 
				                          caption, 
				                          description, 
				                          imageUrl, 
				                          objectUrl, 
				                          actionLink);
		}

		public async Task<bool> PostToWallViaDialog(string userId, string title, string caption, string description, string imageUrl, string objectUrl, string actionLink)
		{
			var shareDialog = new ShareDialog(_activity);
           
			var linkContent = new ShareLinkContent.Builder().SetContentTitle(title).SetContentDescription(description).SetImageUrl(Android.Net.Uri.Parse(imageUrl)).SetContentUrl(Android.Net.Uri.Parse(objectUrl)).JavaCast<ShareLinkContent.Builder>().Build();
			var result = await OpenDialog(() => AsyncUtil.Asynchronize<FacebookCallback<SharerResult>, SharerResult>(new FacebookCallback<SharerResult>(), (FacebookCallback<SharerResult> clb) => {
				shareDialog.RegisterCallback(_callbackManager, clb);
				shareDialog.Show(linkContent);
			}));

			Log.Debug(string.Format("Shared post withPostId = {0}", result.PostId));

			// A post counts as done only when the dialog returns a post id. A dialog that
			// completes without one yields false.
			return !string.IsNullOrEmpty(result.PostId);
		}

		public Task PostOg(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty)
		{
			CheckSessionAndPermission("publish_actions");

			return _facebookApi.PostOg(AccessToken.CurrentAccessToken.Token, ogAction, ogStoryParams, previewProperty);
		}
		
		public async Task<bool> PostOgViaDialog(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty)
		{
			// Only a live session is needed here, not publish_actions, because the dialog posts on
			// the user's behalf.
			CheckSessionAndPermission();

			// The action type is namespaced by the app, for example "myapp:" plus ogAction. Custom
			// parameters are added after the explicit-share flag, so a parameter with the same key
			// comes later.
			var builder = new ShareOpenGraphAction.Builder().SetActionType(string.Format("{0}:{1}", _settings.AppNamespace, ogAction));

			builder.PutBoolean("fb:explicitly_shared", true);
			foreach (var ogStoryParam in ogStoryParams)
			{
				builder.PutString(ogStoryParam.Key, ogStoryParam.Value);
			}

			var action = builder.Build();

			var content = new ShareOpenGraphContent.Builder().SetPreviewPropertyName(previewProperty).SetAction(action).Build();

			var shareDialog = new ShareDialog(_activity);
			var result = await OpenDialog(() => AsyncUtil.Asynchronize<FacebookCallback<SharerResult>, SharerResult>(new FacebookCallback<SharerResult>(), (FacebookCallback<SharerResult> clb) => {
				shareDialog.RegisterCallback(_callbackManager, clb);
				shareDialog.Show(content);
			}));

			Log.Debug(string.Format("Shared og post withPostId = {0}", result.PostId));
			// Returns true whenever the dialog completes, whether or not a post id came back.
			return true;
		}       

		public Task<T> PostActivity<T>(string appId, Dictionary<string, string> parameters)
		{
			T result = default(T);
			return Task.FromResult(result);
		}

		public async Task<int> SendAppRequest(string title, string message, IEnumerable<string> facebookIds)
		{
			CheckSessionAndPermission();

			// At most the first 50 ids are sent, joined by commas, and any beyond that are dropped
			// silently.
			var requestContent = new GameRequestContent.Builder().SetTitle(title).SetMessage(message).SetTo(string.Join(",", facebookIds.Take(50))).Build().JavaCast<GameRequestContent>();
			var shareDialog = new GameRequestDialog(_activity);

			var result = await OpenDialog(() => AsyncUtil.Asynchronize<FacebookCallback<GameRequestDialog.Result>, GameRequestDialog.Result>(new FacebookCallback<GameRequestDialog.Result>(), (FacebookCallback<GameRequestDialog.Result> clb) => {
				shareDialog.RegisterCallback(_callbackManager, clb);
				shareDialog.Show(requestContent);
			}));

			// Returns the number of recipients the dialog reports, or 0 when it reports none.
			var count = (result.RequestRecipients ?? new string[0]).Count;
			Log.Info(string.Format("Invite successful with RequestId = {0}, RequestRecipients = {1}", result.RequestId, string.Join(",", result.RequestRecipients ?? new string[0])));

			return count;
		}

		public async Task<string> FetchDeferredAppLinkData()
		{
			Log.Info("FetchDeferredAppLinkData");
		
			var completionHandler = new DeferedCompletionHandler();
			AppLinkData.FetchDeferredAppLinkData(_activity.ApplicationContext, completionHandler);
			
			var result = await completionHandler.Result;
			if (result?.ArgumentBundle != null)
			{
				// Returns an empty string, never null, when there is no deferred link or no native
				// URL in it.
				return result.ArgumentBundle.GetString("com.facebook.platform.APPLINK_NATIVE_URL") ?? string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// Throws the unauthorized exception when there is no token or it has expired. When a
		/// permission is given, it also throws unless the token lists it.
		/// </summary>
		private void CheckSessionAndPermission(string permission = null)
		{
			var token = AccessToken.CurrentAccessToken;
			if (token == null || token.IsExpired)
				throw new FacebookUnauthorizedCallException();

			if (permission != null)
			{
				if (token.Permissions == null || !token.Permissions.Contains(permission))
				{
					throw new FacebookNoPermissionException(new[] { permission });
				}
			}
		}

		/// <summary>
		/// The closed event fires in finally, so every opened event is matched even when the dialog
		/// throws or is cancelled. If the opened handlers throw, func never runs, but closed still
		/// fires.
		/// </summary>
		private async Task<T> OpenDialog<T>(Func<Task<T>> func)
		{
			try
			{
				await _dialogOpened.Fire();

				return await func();
			}
			finally
			{
				await _dialogClosed.Fire();
			}
		}

		private void SubscribeToLifecycleEvents()
		{
			_lifecycle.Resulted += OnActivityResult;
			_lifecycle.Paused += OnPause;
			_lifecycle.Resumed += OnResume;
		}

		private void UnsubscribeFromLifecycleEvents()
		{
			_lifecycle.Resulted -= OnActivityResult;
			_lifecycle.Paused -= OnPause;
			_lifecycle.Resumed -= OnResume;
		}

		private void OnResume()
		{
		}

		private void OnPause()
		{
		}

		private void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
		{
			_callbackManager.OnActivityResult(requestCode, (int)resultCode, data);
		}

		private readonly AsyncEvent _dialogOpened = new AsyncEvent();
		private readonly AsyncEvent _dialogClosed = new AsyncEvent();

		private string[] _currentPermissions;

		private readonly Android.App.Activity _activity;
		private readonly IActivityLifecycle _lifecycle;
		private readonly FacebookSettings _settings;
		private readonly IFacebookApi _facebookApi;

		private readonly LoginBehavior _loginBehavior;

		private readonly ICallbackManager _callbackManager;

		private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("AndroidFacebookV4");
	}
}
