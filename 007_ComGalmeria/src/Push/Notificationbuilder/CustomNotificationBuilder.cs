using System;
using Android.Runtime;

namespace Com.Galmeria.Push.Notificationbuilder {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.push.notificationbuilder']/class[@name='CustomNotificationBuilder']"
	[global::Android.Runtime.Register ("com/galmeria/push/notificationbuilder/CustomNotificationBuilder", DoNotGenerateAcw=true)]
	public partial class CustomNotificationBuilder : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/push/notificationbuilder/CustomNotificationBuilder", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CustomNotificationBuilder); }
		}

		protected CustomNotificationBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
