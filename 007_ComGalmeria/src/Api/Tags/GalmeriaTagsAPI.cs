/*
 * Exposes a Java tag-management class to C#, letting managed code get a shared instance, read
 * device tags and the full tag list, add or remove tags, and clear a tag cache. Each member looks
 * up its Java method ID on first use, then calls through JNI, converting between Java ArrayList
 * handles and IList<string>. Calls on this exact type dispatch virtually, while calls from a
 * managed subclass use a nonvirtual call to the Java body. The handler getters and n_ callbacks
 * carry calls the other way, from Java into C# overrides of a managed subclass.
 */
using System;
using Android.Runtime;
using System.Collections.Generic;
using Java.Interop;

namespace Com.Galmeria.Api.Tags {

	[global::Android.Runtime.Register ("com/galmeria/api/tags/GalmeriaTagsAPI", DoNotGenerateAcw=true)]
	public partial class GalmeriaTagsAPI : global::Java.Lang.Object {
		/// <summary>
		/// Class handle stored by the first read of class_ref and shared by every method ID lookup
		/// below.
		/// </summary>
		internal static new IntPtr java_class_handle;

		/// <summary>
		/// FindClass only searches while java_class_handle is still zero, so later reads reuse the
		/// stored handle.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/api/tags/GalmeriaTagsAPI", ref java_class_handle);
			}
		}

		/// <summary>
		/// Paired with ThresholdType, this marks the bound Java class and managed type; when
		/// GetType() differs from ThresholdType, the members below switch to nonvirtual dispatch
		/// against this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GalmeriaTagsAPI); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
		/// takes over the given reference.
		/// </summary>
		protected GalmeriaTagsAPI (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Holds the marshalling delegate once created, so every request for the getDeviceTags
		/// handler returns the same instance.
		/// </summary>
		static Delegate cb_getDeviceTags;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute of DeviceTags, so the runtime calls it when binding a
		/// managed override of getDeviceTags.
		/// </summary>
		static Delegate GetGetDeviceTagsHandler ()
		{
			if (cb_getDeviceTags == null)
				cb_getDeviceTags = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceTags);
			return cb_getDeviceTags;
		}

		/// <summary>
		/// Runs when Java calls getDeviceTags on a managed subclass; DoNotTransfer leaves
		/// native__this owned by the caller, and the list goes back to Java as a new local
		/// reference.
		/// </summary>
		static IntPtr n_GetDeviceTags (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<string>.ToLocalJniHandle (__this.DeviceTags);
		}
#pragma warning restore 0169

		static IntPtr id_getDeviceTags;
		public virtual unsafe global::System.Collections.Generic.IList<string> DeviceTags {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.tags']/class[@name='GalmeriaTagsAPI']/method[@name='getDeviceTags' and count(parameter)=0]"
			[Register ("getDeviceTags", "()Ljava/util/ArrayList;", "GetGetDeviceTagsHandler")]
			get {
				// The method ID is resolved once against GalmeriaTagsAPI and reused; the
				// non-virtual path resolves it again against ThresholdClass on every call.
				if (id_getDeviceTags == IntPtr.Zero)
					id_getDeviceTags = JNIEnv.GetMethodID (class_ref, "getDeviceTags", "()Ljava/util/ArrayList;");
				try {

					// Example: for a subclass MyTags, GetType() is MyTags, not GalmeriaTagsAPI, so
					// the nonvirtual branch runs the Java getDeviceTags body instead of
					// re-entering a managed override and recursing. The resulting local reference
					// is handed to the list wrapper with TransferLocalRef.
					if (GetType () == ThresholdType)
						return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getDeviceTags), JniHandleOwnership.TransferLocalRef);
					else
						return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceTags", "()Ljava/util/ArrayList;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method ID for the static getInstance, resolved once; a static call has no subclass case,
		/// so no threshold check follows.
		/// </summary>
		static IntPtr id_getInstance;
		public static global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.tags']/class[@name='GalmeriaTagsAPI']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lcom/galmeria/api/tags/GalmeriaTagsAPI;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/galmeria/api/tags/GalmeriaTagsAPI;");
				try {
					// The local reference returned by Java passes to GetObject with
					// TransferLocalRef, and the managed wrapper for that object is returned.
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getTagList handler, created once like cb_getDeviceTags.
		/// </summary>
		static Delegate cb_getTagList;
#pragma warning disable 0169
		static Delegate GetGetTagListHandler ()
		{
			if (cb_getTagList == null)
				cb_getTagList = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTagList);
			return cb_getTagList;
		}

		/// <summary>
		/// Java-to-managed entry for getTagList, shaped like n_GetDeviceTags: unwrap without taking
		/// ownership, convert the list to a local reference.
		/// </summary>
		static IntPtr n_GetTagList (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<string>.ToLocalJniHandle (__this.TagList);
		}
#pragma warning restore 0169

		static IntPtr id_getTagList;
		/// <summary>
		/// Same lookup and dispatch scheme as DeviceTags, bound to the Java getTagList method.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<string> TagList {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.tags']/class[@name='GalmeriaTagsAPI']/method[@name='getTagList' and count(parameter)=0]"
			[Register ("getTagList", "()Ljava/util/ArrayList;", "GetGetTagListHandler")]
			get {
				if (id_getTagList == IntPtr.Zero)
					id_getTagList = JNIEnv.GetMethodID (class_ref, "getTagList", "()Ljava/util/ArrayList;");
				try {

					if (GetType () == ThresholdType)
						return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getTagList), JniHandleOwnership.TransferLocalRef);
					else
						return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTagList", "()Ljava/util/ArrayList;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_addTagsToDevice_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetAddTagsToDevice_Ljava_util_ArrayList_Handler ()
		{
			if (cb_addTagsToDevice_Ljava_util_ArrayList_ == null)
				cb_addTagsToDevice_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_AddTagsToDevice_Ljava_util_ArrayList_);
			return cb_addTagsToDevice_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Wraps the incoming Java list with DoNotTransfer, so the Java caller keeps ownership of
		/// the argument; the bool result returns to Java unchanged.
		/// </summary>
		static bool n_AddTagsToDevice_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.AddTagsToDevice (p0);
			return __ret;
		}
#pragma warning restore 0169

		[Register ("addTagsToDevice", "(Ljava/util/ArrayList;)Z", "GetAddTagsToDevice_Ljava_util_ArrayList_Handler")]
		public virtual unsafe bool AddTagsToDevice (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_addTagsToDevice_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_addTagsToDevice_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "addTagsToDevice", "(Ljava/util/ArrayList;)Z");
			// Converts p0 into a Java list held as a local reference, owned here until the finally
			// block below.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				// One stack-allocated JValue slot carries the single list argument into the JNI
				// call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_addTagsToDevice_Ljava_util_ArrayList_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addTagsToDevice", "(Ljava/util/ArrayList;)Z"), __args);
			} finally {
				// Deleting in finally frees the argument's local reference even when the Java call
				// throws, so repeated calls do not fill the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Method ID for addTagsToDevice, filled on the first call to AddTagsToDevice and reused
		/// afterwards.
		/// </summary>
		static IntPtr id_addTagsToDevice_Ljava_util_ArrayList_;

		static Delegate cb_cleanTagCache;
#pragma warning disable 0169
		static Delegate GetCleanTagCacheHandler ()
		{
			if (cb_cleanTagCache == null)
				cb_cleanTagCache = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_CleanTagCache);
			return cb_cleanTagCache;
		}

		/// <summary>
		/// Forwards straight to the managed CleanTagCache; a bool result needs no conversion back
		/// to Java.
		/// </summary>
		static bool n_CleanTagCache (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CleanTagCache ();
		}
#pragma warning restore 0169

		static IntPtr id_cleanTagCache;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.api.tags']/class[@name='GalmeriaTagsAPI']/method[@name='cleanTagCache' and count(parameter)=0]"
		[Register ("cleanTagCache", "()Z", "GetCleanTagCacheHandler")]
		public virtual unsafe bool CleanTagCache ()
		{
			// Resolved once against class_ref; the nonvirtual branch below looks the ID up again
			// against ThresholdClass.
			if (id_cleanTagCache == IntPtr.Zero)
				id_cleanTagCache = JNIEnv.GetMethodID (class_ref, "cleanTagCache", "()Z");
			try {

				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_cleanTagCache);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "cleanTagCache", "()Z"));
			} finally {
			}
		}

		static Delegate cb_removeTagsFromDevice_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetRemoveTagsFromDevice_Ljava_util_ArrayList_Handler ()
		{
			if (cb_removeTagsFromDevice_Ljava_util_ArrayList_ == null)
				cb_removeTagsFromDevice_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_RemoveTagsFromDevice_Ljava_util_ArrayList_);
			return cb_removeTagsFromDevice_Ljava_util_ArrayList_;
		}

		static bool n_RemoveTagsFromDevice_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Api.Tags.GalmeriaTagsAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RemoveTagsFromDevice (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Mirrors AddTagsToDevice in marshalling, argument lifetime and dispatch, bound to the
		/// Java removeTagsFromDevice method.
		/// </summary>
		[Register ("removeTagsFromDevice", "(Ljava/util/ArrayList;)Z", "GetRemoveTagsFromDevice_Ljava_util_ArrayList_Handler")]
		public virtual unsafe bool RemoveTagsFromDevice (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_removeTagsFromDevice_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_removeTagsFromDevice_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "removeTagsFromDevice", "(Ljava/util/ArrayList;)Z");
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_removeTagsFromDevice_Ljava_util_ArrayList_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeTagsFromDevice", "(Ljava/util/ArrayList;)Z"), __args);
			} finally {
				// Frees the argument list's local reference whether the Java call returns or
				// throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Method ID for removeTagsFromDevice, filled on the first call to RemoveTagsFromDevice.
		/// </summary>
		static IntPtr id_removeTagsFromDevice_Ljava_util_ArrayList_;
	}
}
