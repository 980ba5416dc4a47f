// Stand-in for the Xamarin.Android host (Mono.Android): android.content.pm's package manager.
// The app itself is the only package installed here.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		Sensor = 4,
		SensorLandscape = 6,
		SensorPortrait = 7,
		ReverseLandscape = 8,
		ReversePortrait = 9,
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 0x1,
		Configurations = 0x4000,
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public bool Enabled;
		public string SourceDir;
	}

	public class PackageInfo : Java.Lang.Object
	{
		public ApplicationInfo ApplicationInfo;
		public string VersionName;
	}

	public class PackageManager : Java.Lang.Object
	{
		internal PackageManager ()
		{
		}

		static string OwnPackage {
			get { return Application.Context.PackageName; }
		}

		/// <summary>
		/// The app's package file is its .apk beside the app.
		/// </summary>
		public ApplicationInfo GetApplicationInfo (string packageName, PackageInfoFlags flags)
		{
			if (packageName != OwnPackage)
				throw new NameNotFoundException (packageName);
			return new ApplicationInfo { Enabled = true, SourceDir = Path.Combine (AppContext.BaseDirectory, packageName + ".apk") };
		}

		/// <summary>
		/// The app's version name is its assembly's version.
		/// </summary>
		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			var version = (Assembly.GetEntryAssembly () ?? typeof (PackageManager).Assembly).GetName ().Version;
			return new PackageInfo { ApplicationInfo = GetApplicationInfo (packageName, flags), VersionName = version.ToString (3) };
		}

		/// <summary>
		/// The launcher activity is the one marked [Activity (MainLauncher = true)] in the app's assemblies.
		/// </summary>
		public Intent GetLaunchIntentForPackage (string packageName)
		{
			if (packageName != OwnPackage)
				return null;
			var launcher = AppDomain.CurrentDomain.GetAssemblies ()
				.SelectMany (LoadableTypes)
				.FirstOrDefault (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);
			return launcher == null ? null : new Intent (Application.Context, launcher).SetAction (Intent.ActionMain);
		}

		static Type[] LoadableTypes (Assembly assembly)
		{
			try {
				return assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null).ToArray ();
			}
		}

		public class NameNotFoundException : Android.Util.AndroidException
		{
			public NameNotFoundException (string name) : base (name)
			{
			}
		}
	}
}
