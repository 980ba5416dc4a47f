/*
 * Exposes the Java build-settings class to managed code: compile-time constants for application
 * ID, build type, debug flag, flavor and version, plus the usual peer plumbing. Because those
 * members are C# const, callers get the values baked in when they compile and must be recompiled
 * to see new values. The constructor adopts an existing handle or creates a Java instance, picking
 * the subclass path when needed.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Com.Galmeria {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria']/class[@name='BuildConfig']"
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/BuildConfig", DoNotGenerateAcw=true)]
	public sealed partial class BuildConfig : global::Java.Lang.Object {
		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("APPLICATION_ID")]
		public const string ApplicationId = (string) "com.galmeria";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("BUILD_TYPE")]
		public const string BuildType = (string) "release";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("DEBUG")]
		public const bool Debug = (bool) false;

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("FLAVOR")]
		public const string Flavor = (string) "";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("VERSION_CODE")]
		public const int VersionCode = (int) 1;

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("VERSION_NAME")]
		public const string VersionName = (string) "1.0";

		/// <summary>
		/// Filled by FindClass on first access to class_ref and reused afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Resolving by name on first use means a missing Java class only fails when a
				// member first needs it.
				return JNIEnv.FindClass ("com/galmeria/BuildConfig", ref java_class_handle);
			}
		}

		/// <summary>
		/// Ties this peer to the Java class for virtual-versus-nonvirtual call decisions in the
		/// runtime.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BuildConfig); }
		}

		/// <summary>
		/// Wraps an already existing Java object; transfer says who owns javaReference afterwards.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An existing binding is kept rather than creating a second Java object for the same
			// peer.
			if (Handle != IntPtr.Zero) {
				return;
			}
			try {

				// Managed subclasses create their own Java type by managed Type and signature
				// instead of this class's constructor.
				if (GetType () != typeof (BuildConfig)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Cached constructor ID, looked up on the first direct construction.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Completes construction after SetHandle has bound the new object to this peer.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			}
			finally {
			}
		}

	}
}
#pragma warning restore 1591
