// Stand-in for the Xamarin.Android host (Mono.Android): android.widget as the project's code calls it.
// Nothing is drawn here: toasts and remote views are made and shown nowhere.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
	}

	public class Toast : Java.Lang.Object
	{
		Toast ()
		{
		}

		public static Toast MakeText (Context context, string text, ToastLength duration)
		{
			return new Toast ();
		}

		public void Show ()
		{
		}
	}

	public class RemoteViews : Java.Lang.Object
	{
		public RemoteViews (string packageName, int layoutId)
		{
		}

		public void SetTextViewText (int viewId, string text)
		{
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public interface IOnItemClickListener : IJavaObject
		{
			void OnItemClick (AdapterView parent, View view, int position, long id);
		}

		public interface IOnItemLongClickListener : IJavaObject
		{
			bool OnItemLongClick (AdapterView parent, View view, int position, long id);
		}
	}

	public class ListView : AdapterView
	{
		public ListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
