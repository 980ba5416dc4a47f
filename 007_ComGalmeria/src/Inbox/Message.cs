using System;
using Android.Runtime;

namespace Com.Galmeria.Inbox {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.inbox']/class[@name='Message']"
	[global::Android.Runtime.Register ("com/galmeria/inbox/Message", DoNotGenerateAcw=true)]
	public partial class Message : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/inbox/Message", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Message); }
		}

		protected Message (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
