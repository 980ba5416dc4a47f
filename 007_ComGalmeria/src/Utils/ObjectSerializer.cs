/*
 * Lets managed code create and hold a Java com/galmeria/utils/ObjectSerializer object. The class
 * reference is resolved once and cached, and the public constructor creates an instance of this
 * Java class or, for a managed subclass, of that subclass's Java peer.
 */
using System;
using Android.Runtime;
using Java.IO;
using Android.Util;
using Android.Content;

namespace Com.Galmeria.Utils
{
	[Register ("com/galmeria/utils/ObjectSerializer", DoNotGenerateAcw=true)]
	public class ObjectSerializer: Java.Lang.Object
	{
		internal static IntPtr java_class_handle;
		static IntPtr id_decodeBytes_Ljava_lang_String_;
		static IntPtr id_deserialize_Ljava_lang_String_;
		static IntPtr id_encodeBytes_arrayB;
		static IntPtr id_serialize_Ljava_io_Serializable_;

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/utils/ObjectSerializer", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ObjectSerializer); }
		}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public unsafe ObjectSerializer () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same two-step creation as the GalmeriaUtils constructor: the Java object is
			// allocated, bound with SetHandle and only then constructed, here through the
			// overloads that take no argument array.
			if (Handle != IntPtr.Zero)
				return;

			try {
				if (GetType () != typeof (ObjectSerializer)) {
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

		protected ObjectSerializer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
