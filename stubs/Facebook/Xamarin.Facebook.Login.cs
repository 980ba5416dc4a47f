// Stand-in for the Facebook SDK v4 Xamarin binding (Xamarin.Facebook.Login), which no registry
// serves. The login dialog completes at once for the one local test user (StandInUser) with a
// token for the asked permissions, or ends as cancelled when a test sets StandInUser.CancelsLogin.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Xamarin.Facebook.Login
{
	public enum LoginBehavior
	{
		NativeWithFallback,
	}

	public class LoginResult : Java.Lang.Object
	{
		public LoginResult (AccessToken accessToken, ICollection<string> recentlyGrantedPermissions, ICollection<string> recentlyDeniedPermissions)
		{
			AccessToken = accessToken;
			RecentlyGrantedPermissions = recentlyGrantedPermissions;
			RecentlyDeniedPermissions = recentlyDeniedPermissions;
		}

		public AccessToken AccessToken { get; }

		public ICollection<string> RecentlyGrantedPermissions { get; }

		public ICollection<string> RecentlyDeniedPermissions { get; }
	}

	public class LoginManager : Java.Lang.Object
	{
		private static readonly TimeSpan TokenLifetime = TimeSpan.FromDays (60);

		private IFacebookCallback _callback;

		private LoginManager ()
		{
		}

		public static LoginManager Instance { get; } = new LoginManager ();

		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback)
		{
			_callback = callback;
		}

		public LoginManager SetLoginBehavior (LoginBehavior loginBehavior)
		{
			return this;
		}

		public void LogInWithReadPermissions (Activity activity, ICollection<string> permissions)
		{
			LogIn (permissions);
		}

		public void LogInWithPublishPermissions (Activity activity, ICollection<string> permissions)
		{
			LogIn (permissions);
		}

		public void LogOut ()
		{
			AccessToken.CurrentAccessToken = null;
		}

		private void LogIn (ICollection<string> permissions)
		{
			var callback = _callback;
			if (StandInUser.CancelsLogin) {
				callback?.OnCancel ();
				return;
			}

			// The user grants every permission asked for; those of a live token are kept.
			var current = AccessToken.CurrentAccessToken;
			var granted = current != null && !current.IsExpired ? current.Permissions : new string[0];
			var recentlyGranted = permissions.Except (granted).ToList ();
			var expires = new Java.Util.Date (DateTimeOffset.UtcNow.Add (TokenLifetime).ToUnixTimeMilliseconds ());
			var token = new AccessToken (Guid.NewGuid ().ToString ("N"), granted.Union (permissions).ToList (), new List<string> (), expires);
			AccessToken.CurrentAccessToken = token;
			callback?.OnSuccess (new LoginResult (token, recentlyGranted, new List<string> ()));
		}
	}
}
