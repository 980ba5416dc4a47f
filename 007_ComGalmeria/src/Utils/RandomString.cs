/*
 * Wraps the Java class com/galmeria/utils/RandomString, whose static getString result is read
 * through the String property and returned as a managed string.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Galmeria.Utils
{
	[Register ("com/galmeria/utils/RandomString", DoNotGenerateAcw=true)]
	public sealed class RandomString: Java.Lang.Object
	{
		internal static IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/utils/RandomString", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RandomString); }
		}

		static IntPtr id_getString;
		/// <summary>
		/// Each read makes a fresh JNI call to getString; only the method ID is cached, and
		/// GetString with TransferLocalRef releases the returned local reference after conversion.
		/// </summary>
		public static unsafe string String {
			[Register ("getString", "()Ljava/lang/String;", "GetGetStringHandler")]
			get {
				if (id_getString == IntPtr.Zero)
					id_getString = JNIEnv.GetStaticMethodID (class_ref, "getString", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_getString), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public unsafe RandomString () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				if (GetType () != typeof (RandomString)) {
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Internal wrapping constructor, which the runtime uses to wrap an existing Java
		/// RandomString reference; with the class sealed, no subclass could call it.
		/// </summary>
		internal RandomString (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
