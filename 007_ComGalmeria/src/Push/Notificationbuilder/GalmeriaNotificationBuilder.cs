using System;
using Android.Runtime;

namespace Com.Galmeria.Push.Notificationbuilder {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.push.notificationbuilder']/class[@name='NotificationBuilder']"
	[global::Android.Runtime.Register ("com/galmeria/push/notificationbuilder/NotificationBuilder", DoNotGenerateAcw=true)]
	public partial class GalmeriaNotificationBuilder : global::Java.Lang.Object {

		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.push.notificationbuilder']/class[@name='NotificationBuilder.PushStyle']"
		[global::Android.Runtime.Register ("com/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle", DoNotGenerateAcw=true)]
		public sealed partial class PushStyle : global::Java.Lang.Enum {

			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (PushStyle); }
			}

			internal PushStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/push/notificationbuilder/NotificationBuilder", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GalmeriaNotificationBuilder); }
		}

		protected GalmeriaNotificationBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
