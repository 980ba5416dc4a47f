// Stand-in for the Xamarin.Android host (Mono.Android): android.content.res.
// The stand-in device is held in landscape, and there is no compiled resource table to look names up in.
using Android.Runtime;

namespace Android.Content.Res
{
	public enum Orientation
	{
		Portrait = 1,
		Landscape = 2,
	}

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation;
	}

	public class Resources : Java.Lang.Object
	{
		internal Resources ()
		{
		}

		public Configuration Configuration {
			get { return new Configuration { Orientation = Orientation.Landscape }; }
		}

		/// <summary>
		/// Answers 0, Android's "no such resource".
		/// </summary>
		public int GetIdentifier (string name, string defType, string defPackage)
		{
			return 0;
		}
	}
}
