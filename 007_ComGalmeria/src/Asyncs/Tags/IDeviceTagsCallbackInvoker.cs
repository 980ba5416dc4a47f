/*
 * Wraps a Java object that implements the tag callback interface so managed code can call its five
 * methods, and gives Java an entry point for calling the same five methods on a managed
 * implementation. Validate runs before the base constructor and rejects any handle whose object is
 * not an instance of the interface. The constructor then keeps the object's runtime class as a
 * global reference; ThresholdClass exposes it, every method-ID lookup uses it, and Dispose
 * releases it. Each callback comes as a pair: an outgoing method that resolves its Java method ID
 * on first use and calls it with one argument, and a static n_ handler that finds the managed
 * target and forwards the argument to it.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Com.Galmeria.Asyncs.Tags {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']"
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/asyncs/tags/DeviceTagsCallback", DoNotGenerateAcw=true)]
	internal partial class IDeviceTagsCallbackInvoker : global::Java.Lang.Object, IDeviceTagsCallback {
	
		/// <summary>
		/// Resolved once, when the type is first used, and shared by all instances; only Validate
		/// reads it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/galmeria/asyncs/tags/DeviceTagsCallback");
		/// <summary>
		/// Holds the class of the wrapped object itself, which may be a concrete implementing class
		/// rather than the interface, so method IDs resolve against the real type; it becomes zero
		/// after Dispose.
		/// </summary>
		IntPtr class_ref;

		public IDeviceTagsCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// A local reference is only valid inside the current JNI call. It is therefore
			// promoted to a global reference and the local one is freed right away, rather than
			// kept until the JNI frame ends.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		
		/// <summary>
		/// Returns the managed peer for a Java handle typed as the interface; transfer says whether
		/// the caller's reference is handed over.
		/// </summary>
		public static new global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base-constructor argument, so a mismatched handle throws
		/// InvalidCastException before any peer state exists; the message names the object's actual
		/// Java class and the expected interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.galmeria.asyncs.tags.DeviceTagsCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing class_ref after deleting it lets Dispose run more than once without freeing
			// the same global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The runtime uses this class and the type below to know which Java class and managed type
		/// this peer stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IDeviceTagsCallbackInvoker); }
		}

#pragma warning disable 0169
		/// <summary>
		/// Built on first request and kept in a static field, so the same delegate is returned
		/// every time and stays reachable while native code may call it.
		/// </summary>
		static Delegate cb_ClearTagsCacheCallback_Z;
		static Delegate GetClearTagsCacheCallback_ZHandler ()
		{
			if (cb_ClearTagsCacheCallback_Z == null)
				cb_ClearTagsCacheCallback_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ClearTagsCacheCallback_Z);
			return cb_ClearTagsCacheCallback_Z;
		}

		/// <summary>
		/// Java-to-managed path: the caller's object reference belongs to its JNI frame, so it is
		/// looked up with DoNotTransfer and not released here; the boolean is forwarded unchanged.
		/// </summary>
		static void n_ClearTagsCacheCallback_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearTagsCacheCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method-ID cache; zero means not yet looked up.
		/// </summary>
		IntPtr id_ClearTagsCacheCallback_Z;

		public unsafe void ClearTagsCacheCallback (bool p0)
		{
			if (id_ClearTagsCacheCallback_Z == IntPtr.Zero)
				id_ClearTagsCacheCallback_Z = JNIEnv.GetMethodID (class_ref, "ClearTagsCacheCallback", "(Z)V");
			// A single stack-allocated argument slot avoids a heap allocation per call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_ClearTagsCacheCallback_Z, __args);
		}

#pragma warning disable 0169
		static Delegate cb_GetAppTagsCallback_Ljava_util_ArrayList_;
		static Delegate GetGetAppTagsCallback_Ljava_util_ArrayList_Handler ()
		{
			if (cb_GetAppTagsCallback_Ljava_util_ArrayList_ == null)
				cb_GetAppTagsCallback_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetAppTagsCallback_Ljava_util_ArrayList_);
			return cb_GetAppTagsCallback_Ljava_util_ArrayList_;
		}

		static void n_GetAppTagsCallback_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming Java list is wrapped without taking ownership of its reference,
			// matching how native__this is handled.
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetAppTagsCallback (p0);
		}
#pragma warning restore 0169

		IntPtr id_GetAppTagsCallback_Ljava_util_ArrayList_;

		public unsafe void GetAppTagsCallback (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_GetAppTagsCallback_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_GetAppTagsCallback_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "GetAppTagsCallback", "(Ljava/util/ArrayList;)V");
			// Creates a new local Java reference holding the contents of p0; this method owns it
			// until it is deleted below.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_GetAppTagsCallback_Ljava_util_ArrayList_, __args);
			// Freeing the local reference after the call keeps repeated calls from the same native
			// frame from filling the JNI local reference table.
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		static Delegate cb_GetDeviceTagsCallback_Ljava_util_ArrayList_;
		static Delegate GetGetDeviceTagsCallback_Ljava_util_ArrayList_Handler ()
		{
			if (cb_GetDeviceTagsCallback_Ljava_util_ArrayList_ == null)
				cb_GetDeviceTagsCallback_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetDeviceTagsCallback_Ljava_util_ArrayList_);
			return cb_GetDeviceTagsCallback_Ljava_util_ArrayList_;
		}

		static void n_GetDeviceTagsCallback_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same non-owning list wrapping as the app-tags handler.
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetDeviceTagsCallback (p0);
		}
#pragma warning restore 0169

		IntPtr id_GetDeviceTagsCallback_Ljava_util_ArrayList_;

		public unsafe void GetDeviceTagsCallback (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_GetDeviceTagsCallback_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_GetDeviceTagsCallback_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "GetDeviceTagsCallback", "(Ljava/util/ArrayList;)V");
			// Same conversion and cleanup as GetAppTagsCallback, aimed at the device-tags Java
			// method.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_GetDeviceTagsCallback_Ljava_util_ArrayList_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		static Delegate cb_RemoveDeviceTagsCallback_Z;
		static Delegate GetRemoveDeviceTagsCallback_ZHandler ()
		{
			if (cb_RemoveDeviceTagsCallback_Z == null)
				cb_RemoveDeviceTagsCallback_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_RemoveDeviceTagsCallback_Z);
			return cb_RemoveDeviceTagsCallback_Z;
		}

		static void n_RemoveDeviceTagsCallback_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			// Java-to-managed path for the remove callback; the boolean is passed through as
			// received.
			global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveDeviceTagsCallback (p0);
		}
#pragma warning restore 0169

		IntPtr id_RemoveDeviceTagsCallback_Z;

		public unsafe void RemoveDeviceTagsCallback (bool p0)
		{
			// Looked up against the instance's own class, like the other outgoing methods.
			if (id_RemoveDeviceTagsCallback_Z == IntPtr.Zero)
				id_RemoveDeviceTagsCallback_Z = JNIEnv.GetMethodID (class_ref, "RemoveDeviceTagsCallback", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_RemoveDeviceTagsCallback_Z, __args);
		}

#pragma warning disable 0169
		static Delegate cb_SetDeviceTagsCallback_Z;
		static Delegate GetSetDeviceTagsCallback_ZHandler ()
		{
			if (cb_SetDeviceTagsCallback_Z == null)
				cb_SetDeviceTagsCallback_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetDeviceTagsCallback_Z);
			return cb_SetDeviceTagsCallback_Z;
		}

		static void n_SetDeviceTagsCallback_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			// Java-to-managed path for the set callback, same shape as the clear and remove
			// handlers.
			global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.IDeviceTagsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDeviceTagsCallback (p0);
		}
#pragma warning restore 0169

		IntPtr id_SetDeviceTagsCallback_Z;

		public unsafe void SetDeviceTagsCallback (bool p0)
		{
			// Method ID cached on first call; later calls skip the lookup.
			if (id_SetDeviceTagsCallback_Z == IntPtr.Zero)
				id_SetDeviceTagsCallback_Z = JNIEnv.GetMethodID (class_ref, "SetDeviceTagsCallback", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_SetDeviceTagsCallback_Z, __args);
		}

	}
}
#pragma warning restore 1591
