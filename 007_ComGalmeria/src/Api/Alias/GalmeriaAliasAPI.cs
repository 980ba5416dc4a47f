/*
 * Wraps the Java class com/galmeria/api/alias/GalmeriaAliasAPI, whose object is obtained through
 * the static Instance property backed by Java getInstance. The instance members read, set and
 * remove a device alias and clear an alias cache, each forwarding to the Java method of the same
 * name and returning its string or boolean result. C# calls cache method IDs in static fields on
 * first use and pick virtual or non-virtual JNI dispatch by comparing GetType() with
 * ThresholdType. The static n_ methods carry Java calls into overridden C# members.
 */
using System;
using System.Text;

using Java.Interop;
using Android.Runtime;

namespace Com.Galmeria.Api.Alias {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.api.alias']/class[@name='GalmeriaAliasAPI']"
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/api/alias/GalmeriaAliasAPI", DoNotGenerateAcw=true)]
	public partial class GalmeriaAliasAPI : global::Java.Lang.Object {

		/// <summary>
		/// Class handle cached on the first read of class_ref and shared by every instance.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/api/alias/GalmeriaAliasAPI", ref java_class_handle);
			}
		}

		/// <summary>
		/// Wraps an existing Java reference; ownership of that reference follows transfer.
		/// </summary>
		protected GalmeriaAliasAPI (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType  {
			get { return typeof (GalmeriaAliasAPI); }
		}

		static Delegate cb_getDeviceAlias;
#pragma warning disable 0169
		static Delegate GetGetDeviceAliasHandler ()
		{
			if (cb_getDeviceAlias == null)
				cb_getDeviceAlias = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceAlias);
			return cb_getDeviceAlias;
		}

		/// <summary>
		/// Returns the virtual DeviceAlias to Java as a new local string reference.
		/// </summary>
		static IntPtr n_GetDeviceAlias (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.DeviceAlias);
		}
#pragma warning restore 0169

		static IntPtr id_getDeviceAlias;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.alias']/class[@name='GalmeriaAliasAPI']/method[@name='getDeviceAlias' and count(parameter)=0]"
		public virtual string DeviceAlias {
			[Register ("getDeviceAlias", "()Ljava/lang/String;", "GetGetDeviceAliasHandler")]
			get {
				if (id_getDeviceAlias == IntPtr.Zero)
					id_getDeviceAlias = JNIEnv.GetMethodID (class_ref, "getDeviceAlias", "()Ljava/lang/String;");
				try {
					// Exact type calls virtually; a subclass calls GalmeriaAliasAPI's Java getter
					// non-virtually so an override's base call does not loop. GetString with
					// TransferLocalRef converts the returned Java string and releases its
					// reference.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceAlias), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceAlias", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getInstance;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.alias']/class[@name='GalmeriaAliasAPI']/method[@name='getInstance' and count(parameter)=0]"
		public static global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI Instance {
			[Register ("getInstance", "()Lcom/galmeria/api/alias/GalmeriaAliasAPI;", "GetGetInstanceHandler")]
			get {
				// A static method uses GetStaticMethodID and CallStaticObjectMethod on class_ref,
				// with no Handle and no threshold check, because static methods cannot be
				// overridden. The returned reference is adopted with TransferLocalRef, and
				// GetObject yields a managed wrapper for that Java object.
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/galmeria/api/alias/GalmeriaAliasAPI;");
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_cleanAliasCache;
#pragma warning disable 0169
		static Delegate GetCleanAliasCacheHandler ()
		{
			if (cb_cleanAliasCache == null)
				cb_cleanAliasCache = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_CleanAliasCache);
			return cb_cleanAliasCache;
		}

		/// <summary>
		/// Forwards Java's cleanAliasCache to the virtual C# method and hands its bool back
		/// unchanged.
		/// </summary>
		static bool n_CleanAliasCache (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CleanAliasCache ();
		}
#pragma warning restore 0169

		static IntPtr id_cleanAliasCache;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.alias']/class[@name='GalmeriaAliasAPI']/method[@name='cleanAliasCache' and count(parameter)=0]"
		[Register ("cleanAliasCache", "()Z", "GetCleanAliasCacheHandler")]
		public virtual unsafe bool CleanAliasCache ()
		{
			if (id_cleanAliasCache == IntPtr.Zero)
				id_cleanAliasCache = JNIEnv.GetMethodID (class_ref, "cleanAliasCache", "()Z");
			try {

				// The bool comes straight from the Java call; subclasses reach the Java
				// implementation through the non-virtual branch.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_cleanAliasCache);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "cleanAliasCache", "()Z"));
			} finally {
			}
		}

		static Delegate cb_removeDeviceAlias;
#pragma warning disable 0169
		static Delegate GetRemoveDeviceAliasHandler ()
		{
			if (cb_removeDeviceAlias == null)
				cb_removeDeviceAlias = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_RemoveDeviceAlias);
			return cb_removeDeviceAlias;
		}

		/// <summary>
		/// Forwards Java's removeDeviceAlias to the virtual C# method and returns its bool.
		/// </summary>
		static bool n_RemoveDeviceAlias (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RemoveDeviceAlias ();
		}
#pragma warning restore 0169

		static IntPtr id_removeDeviceAlias;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.alias']/class[@name='GalmeriaAliasAPI']/method[@name='removeDeviceAlias' and count(parameter)=0]"
		[Register ("removeDeviceAlias", "()Z", "GetRemoveDeviceAliasHandler")]
		public virtual unsafe bool RemoveDeviceAlias ()
		{
			if (id_removeDeviceAlias == IntPtr.Zero)
				id_removeDeviceAlias = JNIEnv.GetMethodID (class_ref, "removeDeviceAlias", "()Z");
			try {

				// Same threshold rule: a virtual call for exactly GalmeriaAliasAPI, a non-virtual
				// one for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_removeDeviceAlias);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeDeviceAlias", "()Z"));
			} finally {
			}
		}

		static Delegate cb_setDeviceAlias_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetDeviceAlias_Ljava_lang_String_Handler ()
		{
			if (cb_setDeviceAlias_Ljava_lang_String_ == null)
				cb_setDeviceAlias_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SetDeviceAlias_Ljava_lang_String_);
			return cb_setDeviceAlias_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument without taking its reference and returns the bool from
		/// the virtual SetDeviceAlias unchanged.
		/// </summary>
		static bool n_SetDeviceAlias_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Alias.GalmeriaAliasAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetDeviceAlias (p0);
			return __ret;
		}
#pragma warning restore 0169

		[Register ("setDeviceAlias", "(Ljava/lang/String;)Z", "GetSetDeviceAlias_Ljava_lang_String_Handler")]
		public virtual unsafe bool SetDeviceAlias (string p0)
		{
			if (id_setDeviceAlias_Ljava_lang_String_ == IntPtr.Zero)
				id_setDeviceAlias_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setDeviceAlias", "(Ljava/lang/String;)Z");
			// Local reference for the argument, deleted in finally whether the call returns or
			// throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_setDeviceAlias_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDeviceAlias", "(Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Method ID used by SetDeviceAlias above; as a static field it is available there
		/// regardless of where it is declared.
		/// </summary>
		static IntPtr id_setDeviceAlias_Ljava_lang_String_;
	}
}
