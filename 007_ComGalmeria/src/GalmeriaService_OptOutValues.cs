/*
 * Wraps the Java enum Galmeria$OptOutValues as a nested managed class. C# code can obtain its
 * INBOX, PUSH and SOUND constants, read each constant's key, and look constants up by name or list
 * them all. The class has no public constructor: every accessor fetches a Java object through JNI
 * and wraps it with GetObject. Only field and method IDs are cached.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria
{
	public partial class GalmeriaService
	{
		[global::Android.Runtime.RegisterAttribute ("com/galmeria/Galmeria$OptOutValues", DoNotGenerateAcw=true)]
		public sealed class OptOutValues : global::Java.Lang.Enum
		{
			/// <summary>
			/// Field ID for INBOX, looked up on first access. PUSH_jfieldId and SOUND_jfieldId do
			/// the same for their constants.
			/// </summary>
			static IntPtr INBOX_jfieldId;

			[global::Android.Runtime.Register ("INBOX")]
			static public global::Com.Galmeria.GalmeriaService.OptOutValues Inbox {
				get {
					if (INBOX_jfieldId == IntPtr.Zero)
						INBOX_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INBOX", "Lcom/galmeria/Galmeria$OptOutValues;");
					// Reads the static field on every access. TransferLocalRef lets GetObject
					// release the returned local reference after wrapping it.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, INBOX_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.GalmeriaService.OptOutValues> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr PUSH_jfieldId;

			[global::Android.Runtime.Register ("PUSH")]
			static public global::Com.Galmeria.GalmeriaService.OptOutValues Push {
				get {
					if (PUSH_jfieldId == IntPtr.Zero)
						PUSH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "PUSH", "Lcom/galmeria/Galmeria$OptOutValues;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, PUSH_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.GalmeriaService.OptOutValues> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr SOUND_jfieldId;

			[global::Android.Runtime.Register ("SOUND")]
			static public global::Com.Galmeria.GalmeriaService.OptOutValues Sound {
				get {
					if (SOUND_jfieldId == IntPtr.Zero)
						SOUND_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SOUND", "Lcom/galmeria/Galmeria$OptOutValues;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SOUND_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.GalmeriaService.OptOutValues> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			/// <summary>
			/// Declared new to hide the outer class's members. Every unqualified class_ref in this
			/// nested class, including in the field getters above, therefore points at
			/// Galmeria$OptOutValues.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/Galmeria$OptOutValues", ref java_class_handle);
				}
			}

			/// <summary>
			/// Only wraps an existing Java constant; callers obtain values through the static
			/// accessors.
			/// </summary>
			internal OptOutValues (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (OptOutValues); }
			}

			static IntPtr id_getKey;
			public unsafe string Key {
				[global::Android.Runtime.Register ("getKey", "()Ljava/lang/String;", "GetGetKeyHandler")]
				get {
					// Key is an instance method, so it uses GetMethodID and calls on this
					// constant's Handle instead of on the class.
					if (id_getKey == IntPtr.Zero)
						id_getKey = JNIEnv.GetMethodID (class_ref, "getKey", "()Ljava/lang/String;");
					try {

						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getKey), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
			}

			static IntPtr id_valueOf_Ljava_lang_String_;
			public static unsafe global::Com.Galmeria.GalmeriaService.OptOutValues ValueOf (string p0)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/galmeria/Galmeria$OptOutValues;");
				// The name becomes a Java string whose local reference is deleted in finally once
				// valueOf returns.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					global::Com.Galmeria.GalmeriaService.OptOutValues __ret = global::Java.Lang.Object.GetObject<global::Com.Galmeria.GalmeriaService.OptOutValues> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
					return __ret;
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static IntPtr id_values;
			[global::Android.Runtime.Register ("values", "()[Lcom/galmeria/Galmeria$OptOutValues;", "")]
			public static unsafe global::Com.Galmeria.GalmeriaService.OptOutValues[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/galmeria/Galmeria$OptOutValues;");
				try {
					// values() returns a Java array of constants, which GetArray converts into a
					// managed array of wrappers.
					return (global::Com.Galmeria.GalmeriaService.OptOutValues[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Galmeria.GalmeriaService.OptOutValues));
				} finally {
				}
			}
		}
	}
}
