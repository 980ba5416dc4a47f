using System;
using Android.Runtime;

namespace Com.Galmeria {

	/// <summary>
	/// Class side of the Java interface GalmeriaObserver, used where the SDK names the interface
	/// as a parameter type; implementations come through IGalmeriaObserver.
	/// </summary>
	[global::Android.Runtime.Register ("com/galmeria/GalmeriaObserver", DoNotGenerateAcw=true)]
	public abstract class GalmeriaObserver : global::Java.Lang.Object {

		internal GalmeriaObserver ()
		{
		}
	}
}
