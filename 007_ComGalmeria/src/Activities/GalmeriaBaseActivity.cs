/*
 * Gives managed code a peer for a Java activity class, and lets Java calls to onCreate reach
 * managed code. Construction creates or adopts the Java object, resolving the Java class lazily
 * through class_ref. The onCreate entry point wraps its JNI handles as managed objects before
 * calling OnCreate.
 */
using System;
using Android.Runtime;
using Android.OS;

namespace Com.Galmeria.Activities {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.activities']/class[@name='GalmeriaBaseActivity']"
	[Register ("com/galmeria/activities/GalmeriaBaseActivity", DoNotGenerateAcw=true)]
	public class GalmeriaBaseActivity : global::Android.Support.V4.App.FragmentActivity {
		internal static new IntPtr java_class_handle;
		static IntPtr id_ctor;

		protected GalmeriaBaseActivity (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}
		
		[Register (".ctor", "()V", "")]
		public GalmeriaBaseActivity ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer was attached before this constructor ran, so no
			// second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// A managed subclass must create an instance of its own Java type, resolved from
				// its runtime type, rather than of this class.
				if (GetType () != typeof (GalmeriaBaseActivity)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"), 
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The constructor method ID is looked up once and kept in a static field for later
				// constructions.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}
		internal static IntPtr class_ref {
			get {
				// Passing java_class_handle by ref lets the resolved class handle be stored and
				// reused on later reads.
				return JNIEnv.FindClass ("com/galmeria/activities/GalmeriaBaseActivity", ref java_class_handle);
			}
		}
		
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GalmeriaBaseActivity); }
		}

		static Delegate cb_onCreate_Landroid_os_Bundle_;
#pragma warning disable 0169
		static Delegate GetOnCreate_Landroid_os_Bundle_Handler ()
		{
			// The delegate is built on the first request and returned on each later one.
			if (cb_onCreate_Landroid_os_Bundle_ == null)
				cb_onCreate_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnCreate_Landroid_os_Bundle_);
			return cb_onCreate_Landroid_os_Bundle_;
		}

		static void n_OnCreate_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer wraps both handles without taking ownership of the JNI references
			// passed in.
			Com.Galmeria.Activities.GalmeriaBaseActivity __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Activities.GalmeriaBaseActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnCreate (p0);
		}
#pragma warning restore 0169
		static IntPtr id_onCreate_Landroid_os_Bundle_;
		
	}
}
