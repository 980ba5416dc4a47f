/*
 * Holds the .NET side of the Facebook SDK glue: a Java-bridged callback that runs an optional
 * action when the SDK reports it has initialized, an interface exposing a nullable task result, a
 * decorator around IFacebook, and an interface of Android activity lifecycle events. The decorator
 * queues each task-returning IFacebook call onto a TaskFactory bound to the scheduler given at
 * construction. It then flattens the nested task so callers await the inner result. Properties and
 * events skip the scheduler and go straight to the wrapped instance on the caller's thread.
 */
namespace Facebook.XA.Callbacks {
	public class InitializeCallback : Java.Lang.Object, Xamarin.Facebook.FacebookSdk.IInitializeCallback, Android.Runtime.IJavaObject, System.IDisposable {
		/// <summary>
		/// May be null, in which case OnInitialized does nothing.
		/// </summary>
		private readonly System.Action? _callback;

		public InitializeCallback (System.Action? callback = null)
		{
			_callback = callback;
		}

		public void OnInitialized ()
		{
			// The null-conditional call makes a callback built without an action a harmless no-op.
			_callback?.Invoke ();
		}
	}
}

namespace Facebook.XA.Callbacks {
	public interface IFacebookCallback<T> {

		/// <summary>
		/// Nullable, so consumers must check for null before awaiting it.
		/// </summary>
		System.Threading.Tasks.Task<T>? Result { get; }
	}
}

namespace Facebook.Common {
	public class FacebookActiveObjectDecorator : global::Facebook.Common.IFacebook {
		private readonly global::Facebook.Common.IFacebook _facebook;
		/// <summary>
		/// Shared by every task-returning member, so all of them run on the one scheduler passed to
		/// the constructor.
		/// </summary>
		private readonly global::System.Threading.Tasks.TaskFactory _taskFactory;

		public FacebookActiveObjectDecorator (global::Facebook.Common.IFacebook facebook, global::System.Threading.Tasks.TaskScheduler scheduler)
		{
			_facebook = facebook;
			// HideScheduler makes code inside each queued lambda see the default scheduler as
			// current, so tasks it starts are not also pushed onto this scheduler. DenyChildAttach
			// keeps such tasks from attaching as children, so the outer task finishes when the
			// lambda returns. CancellationToken.None means queued calls cannot be cancelled
			// through this factory.
			_taskFactory = new global::System.Threading.Tasks.TaskFactory (
				global::System.Threading.CancellationToken.None,
				global::System.Threading.Tasks.TaskCreationOptions.DenyChildAttach | global::System.Threading.Tasks.TaskCreationOptions.HideScheduler,
				global::System.Threading.Tasks.TaskContinuationOptions.DenyChildAttach | global::System.Threading.Tasks.TaskContinuationOptions.HideScheduler,
				scheduler);
		}

		public string[] GrantedPermissions {
			// Read directly from the wrapped instance on the calling thread, not through the
			// scheduler.
			get { return _facebook.GrantedPermissions; }
		}

		public string Api {
			get { return _facebook.Api; }
		}

		public global::System.Threading.Tasks.Task<global::Facebook.Common.Model.FacebookUser> Authenticate (string[]? permissions = null, bool ignoreCachedToken = false)
		{
			// StartNew yields a Task<Task<FacebookUser>>, and Unwrap turns it into a
			// Task<FacebookUser> that completes with the inner result. The proxy faults if the
			// lambda throws or the inner task faults. If the inner call returns a null task, the
			// proxy ends up canceled.
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.Authenticate (permissions, ignoreCachedToken)));
		}

		public global::System.Threading.Tasks.Task<global::System.Collections.Generic.HashSet<string>> RequestNewPermissions (global::System.Collections.Generic.IEnumerable<string> permissions)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.RequestNewPermissions (permissions)));
		}

		public global::System.Threading.Tasks.Task Logout ()
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.Logout ()));
		}

		public global::System.Threading.Tasks.Task<global::Facebook.Common.Model.FacebookUser> GetMe ()
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.GetMe ()));
		}

		public global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::Facebook.Common.Model.FacebookFriend>> GetFriends ()
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.GetFriends ()));
		}

		public global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::Facebook.Common.Model.FacebookFriend>> GetInvitableFriends (global::System.Collections.Generic.IEnumerable<string> excludedIds)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.GetInvitableFriends (excludedIds)));
		}

		public global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<string>> GetCurrentPermissionsAsync ()
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.GetCurrentPermissionsAsync ()));
		}

		public global::System.Threading.Tasks.Task PostToWall (string? title, string caption, string description, string imageUrl, string objectUrl, string actionLink)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.PostToWall (title, caption, description, imageUrl, objectUrl, actionLink)));
		}

		public global::System.Threading.Tasks.Task<bool> PostToWallViaDialog (string? userId, string title, string caption, string description, string imageUrl, string objectUrl, string actionLink)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.PostToWallViaDialog (userId, title, caption, description, imageUrl, objectUrl, actionLink)));
		}

		public global::System.Threading.Tasks.Task PostOg (string ogAction, global::System.Collections.Generic.Dictionary<string, string> ogStoryParams, string previewProperty)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.PostOg (ogAction, ogStoryParams, previewProperty)));
		}

		public global::System.Threading.Tasks.Task<bool> PostOgViaDialog (string ogAction, global::System.Collections.Generic.Dictionary<string, string> ogStoryParams, string previewProperty)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.PostOgViaDialog (ogAction, ogStoryParams, previewProperty)));
		}

		/// <summary>
		/// T passes straight through to the wrapped call, so the unwrapped task carries whatever
		/// the inner PostActivity&lt;T&gt; produces.
		/// </summary>
		public global::System.Threading.Tasks.Task<T> PostActivity<T> (string appId, System.Collections.Generic.Dictionary<string, string> parameters)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.PostActivity<T> (appId, parameters)));
		}

		public global::System.Threading.Tasks.Task<int> SendAppRequest (string? title, string message, global::System.Collections.Generic.IEnumerable<string>? inviteTokens)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.SendAppRequest (title, message, inviteTokens)));
		}

		public event global::System.Func<global::System.Threading.Tasks.Task> DialogOpened {
			// Handlers attach to the wrapped instance itself, so they run on whatever thread it
			// raises them from. Removing a handler through the decorator detaches it from the same
			// instance.
			add { _facebook.DialogOpened += value; }
			remove { _facebook.DialogOpened -= value; }
		}

		public event global::System.Func<global::System.Threading.Tasks.Task> DialogClosed {
			add { _facebook.DialogClosed += value; }
			remove { _facebook.DialogClosed -= value; }
		}

		public global::System.Threading.Tasks.Task<bool> HasPermission (string permission)
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.HasPermission (permission)));
		}

		public global::System.Threading.Tasks.Task<string?> FetchDeferredAppLinkData ()
		{
			return global::System.Threading.Tasks.TaskExtensions.Unwrap (_taskFactory.StartNew (() => _facebook.FetchDeferredAppLinkData ()));
		}
	}
}

namespace Facebook.XA {
	/// <summary>
	/// Lets code react to the host activity's lifecycle without subclassing it; implementers raise
	/// these events from the matching activity callbacks.
	/// </summary>
	public interface IActivityLifecycle {

		event global::System.Action<global::Android.OS.Bundle> Created;

		event global::System.Action Stopped;

		event global::System.Action Resumed;

		event global::System.Action Paused;

		event global::System.Action Destroyed;

		/// <summary>
		/// The arguments follow the order of an activity result callback: an int request code, the
		/// result code and the returned Intent.
		/// </summary>
		event global::System.Action<int, global::Android.App.Result, global::Android.Content.Intent> Resulted;

		/// <summary>
		/// Carries the Bundle that saved state is written into.
		/// </summary>
		event global::System.Action<global::Android.OS.Bundle> StateSaved;
	}
}
