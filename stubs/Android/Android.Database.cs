// Stand-in for the Xamarin.Android host (Mono.Android): android.database's content observer.
using Android.OS;
using Android.Runtime;

namespace Android.Database
{
	public abstract class ContentObserver : Java.Lang.Object
	{
		protected ContentObserver (Handler handler)
		{
		}

		public virtual void OnChange (bool selfChange)
		{
		}
	}

	public interface ICursor : IJavaObject
	{
	}
}
