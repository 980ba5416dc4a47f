// Stand-in for the Xamarin.Android host (Mono.Android): android.view.inputmethod.
// No on-screen keyboard (input method) runs here: it is never shown.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ImeFlags
	{
		NoExtractUi = 0x10000000,
	}

	public enum ImeAction
	{
		Done = 6,
	}

	[Flags]
	public enum ShowFlags
	{
		Forced = 2,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
	}

	public class EditorInfo : Java.Lang.Object, IParcelable
	{
		public ImeFlags ImeOptions;
		public InputTypes InputType;
	}

	public interface IInputConnection : IJavaObject
	{
	}

	public class BaseInputConnection : Java.Lang.Object, IInputConnection
	{
		public BaseInputConnection (View targetView, bool fullEditor)
		{
		}

		public virtual IEditable Editable {
			get { return null; }
		}

		public virtual bool SendKeyEvent (KeyEvent e)
		{
			return false;
		}

		public virtual bool EndBatchEdit ()
		{
			return false;
		}
	}

	public class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager ()
		{
		}

		public static InputMethodManager FromContext (Context context)
		{
			return (InputMethodManager) context.GetSystemService (Context.InputMethodService);
		}

		public void RestartInput (View view)
		{
		}

		public bool ShowSoftInput (View view, ShowFlags flags)
		{
			return false;
		}

		public bool HideSoftInputFromWindow (IBinder windowToken, HideSoftInputFlags flags)
		{
			return false;
		}
	}
}
