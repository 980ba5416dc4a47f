using System;
using Android.Runtime;

namespace Com.Galmeria.Connection {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.connection']/class[@name='JSONServerClient']"
	[global::Android.Runtime.Register ("com/galmeria/connection/JSONServerClient", DoNotGenerateAcw=true)]
	public partial class JSONServerClient : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/connection/JSONServerClient", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (JSONServerClient); }
		}

		protected JSONServerClient (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
