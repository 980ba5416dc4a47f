// Stand-in for the Facebook SDK v4 Xamarin binding (Xamarin.Facebook.Share, .Share.Model,
// .Share.Widget), which no registry serves. The share and game request dialogs have no user
// here and complete as cancelled, so the content built for them is not kept.
using System.Collections.Generic;
using Android.App;

namespace Xamarin.Facebook.Share
{
	public class SharerResult : Java.Lang.Object
	{
		public string PostId { get; }
	}
}

namespace Xamarin.Facebook.Share.Model
{
	public abstract class ShareContent : Java.Lang.Object
	{
	}

	public class ShareLinkContent : ShareContent
	{
		public class Builder : Java.Lang.Object
		{
			public Builder SetContentTitle (string contentTitle) { return this; }
			public Builder SetContentDescription (string contentDescription) { return this; }
			public Builder SetImageUrl (Android.Net.Uri imageUrl) { return this; }
			public Builder SetContentUrl (Android.Net.Uri contentUrl) { return this; }
			public ShareLinkContent Build () { return new ShareLinkContent (); }
		}
	}

	public class ShareOpenGraphAction : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			public Builder SetActionType (string actionType) { return this; }
			public Builder PutBoolean (string key, bool value) { return this; }
			public Builder PutString (string key, string value) { return this; }
			public ShareOpenGraphAction Build () { return new ShareOpenGraphAction (); }
		}
	}

	public class ShareOpenGraphContent : ShareContent
	{
		public class Builder : Java.Lang.Object
		{
			public Builder SetPreviewPropertyName (string previewPropertyName) { return this; }
			public Builder SetAction (ShareOpenGraphAction action) { return this; }
			public ShareOpenGraphContent Build () { return new ShareOpenGraphContent (); }
		}
	}

	public class GameRequestContent : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			public Builder SetTitle (string title) { return this; }
			public Builder SetMessage (string message) { return this; }
			public Builder SetTo (string to) { return this; }
			public GameRequestContent Build () { return new GameRequestContent (); }
		}
	}
}

namespace Xamarin.Facebook.Share.Widget
{
	using Xamarin.Facebook.Share.Model;

	public class ShareDialog : Java.Lang.Object
	{
		private IFacebookCallback _callback;

		public ShareDialog (Activity activity)
		{
		}

		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback)
		{
			_callback = callback;
		}

		public void Show (ShareContent content)
		{
			_callback?.OnCancel ();
		}
	}

	public class GameRequestDialog : Java.Lang.Object
	{
		private IFacebookCallback _callback;

		public GameRequestDialog (Activity activity)
		{
		}

		public class Result : Java.Lang.Object
		{
			public string RequestId { get; }
			public IList<string> RequestRecipients { get; }
		}

		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback)
		{
			_callback = callback;
		}

		public void Show (GameRequestContent content)
		{
			_callback?.OnCancel ();
		}
	}
}
