/*
 * Lets C# drive Java objects over JNI. Three wrapper classes start alias, custom-field and opt-out
 * operations on a Java instance, and each method takes a callback object. Three invoker classes
 * wrap Java objects that implement those callback interfaces. A call looks up its cached method
 * ID, turns its arguments into JNI local references, makes a void virtual call on the instance
 * handle and then frees those references, so results reach C# only through the callback. When Java
 * calls back into a C# implementation, the static n_ methods map the raw handles to managed
 * objects and forward to the interface method. Class handles and method IDs are cached lazily on
 * first use, and each invoker holds a global class reference that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Galmeria.Asyncs.Alias {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.asyncs.alias']/class[@name='AliasInvocationClass']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/alias/AliasInvocationClass", DoNotGenerateAcw=true)]
	public class AliasInvocationClass : global::Java.Lang.Object {
		/// <summary>
		/// Holds the JNI class handle for the Java AliasInvocationClass. It starts as IntPtr.Zero
		/// and is filled by the first read of class_ref, and every later read returns the same
		/// value.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// The constructor and every method ID lookup below go through this property, so the Java
		/// class is resolved on first use rather than when the C# type loads.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// Passing java_class_handle by ref lets FindClass store the handle it finds there,
				// so the lookup work is done once per process.
				return JNIEnv.FindClass ("com/galmeria/asyncs/alias/AliasInvocationClass", ref java_class_handle);
			}
		}

		/// <summary>
		/// Wraps a Java instance that already exists and creates no new Java object. The transfer
		/// value decides whether this wrapper takes over the incoming reference or leaves it with
		/// the caller.
		/// </summary>
		protected AliasInvocationClass (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java no-argument constructor. It is fetched once, on the first direct
		/// construction of this exact type, and reused afterwards.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria.asyncs.alias']/class[@name='AliasInvocationClass']/constructor[@name='AliasInvocationClass' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public AliasInvocationClass () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passed IntPtr.Zero, so Handle is non-zero here only if a Java peer was
			// already attached while this object was being built. Returning stops a second Java
			// instance from being created and overwriting it.
			if (Handle != IntPtr.Zero)
				return;

			// The finally block is empty, so an exception from the JNI calls propagates unchanged
			// to the caller of the constructor.
			try {
				// A C# subclass needs a Java peer of its own runtime type, not of the bound class,
				// so this branch creates the object from GetType() and ignores class_ref and
				// id_ctor.
				if (GetType () != typeof (AliasInvocationClass)) {
					// TransferLocalRef gives the local reference returned by StartCreateInstance
					// to this wrapper, which then owns it.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// StartCreateInstance only allocates the object and FinishCreateInstance runs
					// the ()V constructor on it, so the two calls must stay in this order.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					// Returning here keeps the subclass path from falling through and allocating a
					// second object with the base class constructor.
					return;
				}

				// Lazy lookup, so only the first direct construction of AliasInvocationClass pays
				// for the GetMethodID call.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Direct construction allocates with the cached class handle and constructor ID,
				// which is the case where the runtime type equals the bound class.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor on the object just allocated; until this call returns,
				// the instance is not yet constructed.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Gives the Java.Lang.Object base the Java class this type binds. It is the same cached
		/// handle that the constructor and the method lookups use.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Names AliasInvocationClass as the managed type of the binding. A C# subclass still
		/// reports this type here, not its own.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (AliasInvocationClass); }
		}

		/// <summary>
		/// Static cache for the method ID of clearDeviceAliasAsync. Its descriptor means one
		/// DeviceAliasCallback argument and a void return.
		/// </summary>
		static IntPtr id_clearDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/class[@name='AliasInvocationClass']/method[@name='clearDeviceAliasAsync' and count(parameter)=1 and parameter[1][@type='com.galmeria.asyncs.alias.DeviceAliasCallback']]"
		[Register ("clearDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;)V", "")]
		public virtual unsafe void ClearDeviceAliasAsync (global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback p0)
		{
			// The ID is looked up by exact name and descriptor on the first call. Both strings
			// must match the Java method, or the lookup fails.
			if (id_clearDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_ == IntPtr.Zero)
				id_clearDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_ = JNIEnv.GetMethodID (class_ref, "clearDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;)V");
			// Turns the managed callback into a JNI local reference that can be passed as a Java
			// argument. This method must release it.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// CallVoidMethod makes a virtual call through this object's Handle, so an override in
			// a Java subclass runs. Nothing is returned, so any outcome arrives only through p0.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_clearDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_, new JValue (native_p0));
			// Releases the local reference straight after the call; otherwise repeated calls from
			// a long-lived native frame would keep adding entries to the JNI local reference
			// table.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Method ID cache for getDeviceAliasAsync, which has the same one-callback shape as the
		/// clear method.
		/// </summary>
		static IntPtr id_getDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/class[@name='AliasInvocationClass']/method[@name='getDeviceAliasAsync' and count(parameter)=1 and parameter[1][@type='com.galmeria.asyncs.alias.DeviceAliasCallback']]"
		[Register ("getDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;)V", "")]
		public virtual unsafe void GetDeviceAliasAsync (global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback p0)
		{
			// Looked up lazily against class_ref the first time GetDeviceAliasAsync runs.
			if (id_getDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_ == IntPtr.Zero)
				id_getDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_ = JNIEnv.GetMethodID (class_ref, "getDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;)V");
			// The callback becomes a local reference owned by this method until it is deleted
			// below.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// Since the Java method is void, any value it produces can only reach C# through the
			// callback that was passed in.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_getDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_, new JValue (native_p0));
			// Same clean-up as the other calls: one local reference was created, and one is
			// deleted.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Method ID cache for removeDeviceAliasAsync, again one callback argument and a void
		/// return.
		/// </summary>
		static IntPtr id_removeDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/class[@name='AliasInvocationClass']/method[@name='removeDeviceAliasAsync' and count(parameter)=1 and parameter[1][@type='com.galmeria.asyncs.alias.DeviceAliasCallback']]"
		[Register ("removeDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;)V", "")]
		public virtual unsafe void RemoveDeviceAliasAsync (global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback p0)
		{
			// First-call lookup of the method ID; later calls reuse the cached value.
			if (id_removeDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_ == IntPtr.Zero)
				id_removeDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_ = JNIEnv.GetMethodID (class_ref, "removeDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;)V");
			// The local reference made for the callback is valid only in this native frame.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// Virtual call on the wrapped instance with the callback as its only JValue.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_, new JValue (native_p0));
			// Frees the callback reference after Java has returned from the call.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Method ID cache for setDeviceAliasAsync, whose descriptor takes a callback and then a
		/// java.lang.String.
		/// </summary>
		static IntPtr id_setDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/class[@name='AliasInvocationClass']/method[@name='setDeviceAliasAsync' and count(parameter)=2 and parameter[1][@type='com.galmeria.asyncs.alias.DeviceAliasCallback'] and parameter[2][@type='java.lang.String']]"
		[Register ("setDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;Ljava/lang/String;)V", "")]
		public virtual unsafe void SetDeviceAliasAsync (global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback p0, string p1)
		{
			// The descriptor string has to list the callback before the string, matching the Java
			// parameter order.
			if (id_setDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_Ljava_lang_String_ == IntPtr.Zero)
				id_setDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setDeviceAliasAsync", "(Lcom/galmeria/asyncs/alias/DeviceAliasCallback;Ljava/lang/String;)V");
			// The callback becomes a local reference for the call, as in the other alias methods.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// NewString copies the C# string into a new Java string, which is a second local
			// reference this method owns.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The JValue order must follow the descriptor: callback first, string second. Swapping
			// them would pass the wrong object types to Java.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setDeviceAliasAsync_Lcom_galmeria_asyncs_alias_DeviceAliasCallback_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			// Both references made above are released after the call, one delete for each
			// allocation.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}
	}

	/// <summary>
	/// Maps this invoker to the Java interface DeviceAliasCallback. It lets C# call interface
	/// methods on a Java object that implements DeviceAliasCallback.
	/// </summary>
	[global::Android.Runtime.Register ("com/galmeria/asyncs/alias/DeviceAliasCallback", DoNotGenerateAcw=true)]
	internal class IDeviceAliasCallbackInvoker : global::Java.Lang.Object, global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback {

		/// <summary>
		/// Global reference to the concrete Java class of the wrapped object. It is created per
		/// instance in the constructor and released in Dispose, and it is the class the callback
		/// method IDs are resolved against.
		/// </summary>
		IntPtr class_ref;
		/// <summary>
		/// Class handle of the interface itself, resolved once when the type initializes. Validate
		/// uses it to check incoming handles.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/galmeria/asyncs/alias/DeviceAliasCallback");

		/// <summary>
		/// Reports the invoker type as the managed side of this binding.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IDeviceAliasCallbackInvoker); }
		}

		/// <summary>
		/// Returns the per-instance concrete class rather than the interface, matching the class
		/// that method IDs are looked up on.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Hides the base GetObject so callers get an IDeviceAliasCallback for a raw handle. The
		/// transfer value still decides who owns the reference.
		/// </summary>
		public static new IDeviceAliasCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor, so the type check happens before the
		/// wrapper takes the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// If the object does not implement DeviceAliasCallback, this throws
			// InvalidCastException naming the object's actual Java class and the expected
			// interface.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.galmeria.asyncs.alias.DeviceAliasCallback"));
			// On success the same handle is returned unchanged for the base constructor to use.
			return handle;
		}

		/// <summary>
		/// Releases the global class reference that only this invoker owns, then lets the base
		/// release the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The zero check keeps a second Dispose from deleting a global reference that is
			// already gone.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing the field is what makes that guard work on later calls.
			class_ref = IntPtr.Zero;
			// Base disposal comes last, after this wrapper's own JNI reference has been freed.
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first, through the base constructor argument, so a wrongly typed handle
		/// never reaches the body.
		/// </summary>
		public IDeviceAliasCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is valid only until the current
			// native frame ends.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// Promoting it to a global reference lets class_ref outlive that frame and be used by
			// later calls.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global one exists.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for the Java-to-C# path of ClearAliasCacheCallback. It is built on first
		/// request and then reused.
		/// </summary>
		static Delegate cb_ClearAliasCacheCallback_Ljava_lang_Boolean_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the handler once. The static field keeps the delegate alive so it is not
		/// collected while Java can still call it.
		/// </summary>
		static Delegate GetClearAliasCacheCallback_Ljava_lang_Boolean_Handler ()
		{
			// Wraps n_ClearAliasCacheCallback in a delegate of the JNI shape (environment, this,
			// argument).
			if (cb_ClearAliasCacheCallback_Ljava_lang_Boolean_ == null)
				cb_ClearAliasCacheCallback_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ClearAliasCacheCallback_Ljava_lang_Boolean_);
			return cb_ClearAliasCacheCallback_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Entry point for a Java call on a C# implementation. It turns the raw JNI handles back
		/// into managed objects and forwards them.
		/// </summary>
		static void n_ClearAliasCacheCallback_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer is used because the references handed in by JNI belong to the calling
			// frame and must not be freed here.
			global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is a boxed java.lang.Boolean object, not a primitive, so it is wrapped
			// as an object.
			global::Java.Lang.Boolean p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Forwards to the managed implementation, which performs the actual callback logic.
			__this.ClearAliasCacheCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// An instance field, not a static one, because each invoker resolves IDs against its own
		/// concrete class_ref.
		/// </summary>
		IntPtr id_ClearAliasCacheCallback_Ljava_lang_Boolean_;
		public void ClearAliasCacheCallback (global::Java.Lang.Boolean p0)
		{
			// Looked up by the name ClearAliasCacheCallback, with a capital C, exactly as the Java
			// interface declares it.
			if (id_ClearAliasCacheCallback_Ljava_lang_Boolean_ == IntPtr.Zero)
				id_ClearAliasCacheCallback_Ljava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "ClearAliasCacheCallback", "(Ljava/lang/Boolean;)V");
			// The Boolean wrapper goes into the JValue by its handle. No new local reference is
			// created, so there is nothing to delete afterwards.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_ClearAliasCacheCallback_Ljava_lang_Boolean_, new JValue (p0));
		}

		/// <summary>
		/// Cached delegate for Java calls to GetAliasCallback on a C# implementation.
		/// </summary>
		static Delegate cb_GetAliasCallback_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetAliasCallback_Ljava_lang_String_Handler ()
		{
			// Created once and kept in the static field for all later requests.
			if (cb_GetAliasCallback_Ljava_lang_String_ == null)
				cb_GetAliasCallback_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetAliasCallback_Ljava_lang_String_);
			return cb_GetAliasCallback_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives a java.lang.String handle from Java and passes a C# string to the
		/// implementation.
		/// </summary>
		static void n_GetAliasCallback_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetString copies the Java string into a .NET string without taking ownership of
			// native_p0.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetAliasCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance ID cache, since it depends on this wrapper's class_ref.
		/// </summary>
		IntPtr id_GetAliasCallback_Ljava_lang_String_;
		public void GetAliasCallback (string p0)
		{
			if (id_GetAliasCallback_Ljava_lang_String_ == IntPtr.Zero)
				id_GetAliasCallback_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "GetAliasCallback", "(Ljava/lang/String;)V");
			// A string argument needs a new Java string, so unlike the Boolean callbacks this
			// method creates and later deletes a local reference.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_GetAliasCallback_Ljava_lang_String_, new JValue (native_p0));
			// Deletes the Java string after the call returns.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for Java calls to RemoveAliasCallback.
		/// </summary>
		static Delegate cb_RemoveAliasCallback_Ljava_lang_Boolean_;
#pragma warning disable 0169
		static Delegate GetRemoveAliasCallback_Ljava_lang_Boolean_Handler ()
		{
			if (cb_RemoveAliasCallback_Ljava_lang_Boolean_ == null)
				cb_RemoveAliasCallback_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RemoveAliasCallback_Ljava_lang_Boolean_);
			return cb_RemoveAliasCallback_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Same translation as the clear callback: this object and a boxed Boolean, both left owned
		/// by JNI.
		/// </summary>
		static void n_RemoveAliasCallback_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Boolean p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RemoveAliasCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Resolved lazily against the wrapped object's concrete class.
		/// </summary>
		IntPtr id_RemoveAliasCallback_Ljava_lang_Boolean_;
		public void RemoveAliasCallback (global::Java.Lang.Boolean p0)
		{
			if (id_RemoveAliasCallback_Ljava_lang_Boolean_ == IntPtr.Zero)
				id_RemoveAliasCallback_Ljava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "RemoveAliasCallback", "(Ljava/lang/Boolean;)V");
			// Passes the Boolean wrapper's handle directly, so no reference is allocated and none
			// is freed.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_RemoveAliasCallback_Ljava_lang_Boolean_, new JValue (p0));
		}

		/// <summary>
		/// Cached delegate for Java calls to SetAliasCallback.
		/// </summary>
		static Delegate cb_SetAliasCallback_Ljava_lang_Boolean_;
#pragma warning disable 0169
		static Delegate GetSetAliasCallback_Ljava_lang_Boolean_Handler ()
		{
			if (cb_SetAliasCallback_Ljava_lang_Boolean_ == null)
				cb_SetAliasCallback_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetAliasCallback_Ljava_lang_Boolean_);
			return cb_SetAliasCallback_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Maps the Java object and Boolean argument to managed objects before calling
		/// SetAliasCallback.
		/// </summary>
		static void n_SetAliasCallback_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Alias.IDeviceAliasCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Boolean p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAliasCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID for SetAliasCallback.
		/// </summary>
		IntPtr id_SetAliasCallback_Ljava_lang_Boolean_;
		public void SetAliasCallback (global::Java.Lang.Boolean p0)
		{
			if (id_SetAliasCallback_Ljava_lang_Boolean_ == IntPtr.Zero)
				id_SetAliasCallback_Ljava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "SetAliasCallback", "(Ljava/lang/Boolean;)V");
			// Same pattern as the other Boolean callbacks: one JValue, no local reference clean-up
			// needed.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_SetAliasCallback_Ljava_lang_Boolean_, new JValue (p0));
		}

	}

}

namespace Com.Galmeria.Asyncs.Customfields {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/customfields/CustomFieldInvocationClass", DoNotGenerateAcw=true)]
	public class CustomFieldInvocationClass : global::Java.Lang.Object {
		/// <summary>
		/// Lazily filled class handle for CustomFieldInvocationClass, shared by the constructor and
		/// all method lookups.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Resolves the Java class on the first read and returns the cached handle
				// afterwards.
				return JNIEnv.FindClass ("com/galmeria/asyncs/customfields/CustomFieldInvocationClass", ref java_class_handle);
			}
		}

		/// <summary>
		/// Wraps an existing Java instance; the transfer value decides reference ownership.
		/// </summary>
		protected CustomFieldInvocationClass (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Constructor ID, cached on the first direct construction.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']/constructor[@name='CustomFieldInvocationClass' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public CustomFieldInvocationClass () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation if a Java peer is already attached to this object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A subclass gets a Java object of its own runtime type, created through GetType()
				// and the ()V signature.
				if (GetType () != typeof (CustomFieldInvocationClass)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// Completes construction of the subclass instance started just before.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The exact type is allocated with the cached class and constructor ID, then
				// finished below.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Binds this type to the cached Java class handle.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports CustomFieldInvocationClass as the managed type, even for subclasses.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (CustomFieldInvocationClass); }
		}

		/// <summary>
		/// Method ID cache for getCustomField, which takes a callback and a java.util.ArrayList.
		/// </summary>
		static IntPtr id_getCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_util_ArrayList_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']/method[@name='getCustomField' and count(parameter)=2 and parameter[1][@type='com.galmeria.asyncs.customfields.CustomFieldsCallback'] and parameter[2][@type='java.util.ArrayList']]"
		[Register ("getCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/util/ArrayList;)V", "")]
		public virtual unsafe void GetCustomField (global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback p0, global::System.Collections.Generic.IList<string> p1)
		{
			// The descriptor names ArrayList exactly, so the argument sent must be a Java
			// ArrayList.
			if (id_getCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_getCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "getCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/util/ArrayList;)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// JavaList<string>.ToLocalJniHandle turns the C# list of strings into a Java list
			// local reference, which is released after the call.
			IntPtr native_p1 = Android.Runtime.JavaList<string>.ToLocalJniHandle (p1);
			// The callback and the list are passed in descriptor order.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_getCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_util_ArrayList_, new JValue (native_p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p0);
			// Both local references are freed once Java returns.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// One of four setCustomField overloads, which differ only in the type of the value. Each
		/// keeps its own cached ID, because JNI resolves methods by full descriptor.
		/// </summary>
		static IntPtr id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Float_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']/method[@name='setCustomField' and count(parameter)=3 and parameter[1][@type='com.galmeria.asyncs.customfields.CustomFieldsCallback'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.Float']]"
		[Register ("setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/Float;)V", "")]
		public virtual unsafe void SetCustomField (global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback p0, string p1, global::Java.Lang.Float p2)
		{
			// This overload's descriptor ends in java.lang.Float, so p2 must be a boxed Java
			// Float.
			if (id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Float_ == IntPtr.Zero)
				id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Float_ = JNIEnv.GetMethodID (class_ref, "setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/Float;)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// The field name is copied into a new Java string.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The boxed Float is an existing Java object; this creates a local reference to it for
			// the call.
			IntPtr native_p2 = JNIEnv.ToLocalJniHandle (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Float_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			// Three local references were created, so three are deleted.
			JNIEnv.DeleteLocalRef (native_p2);
		}

		/// <summary>
		/// Overload whose value is a boxed java.lang.Integer, with its own method ID cache.
		/// </summary>
		static IntPtr id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Integer_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']/method[@name='setCustomField' and count(parameter)=3 and parameter[1][@type='com.galmeria.asyncs.customfields.CustomFieldsCallback'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.Integer']]"
		[Register ("setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/Integer;)V", "")]
		public virtual unsafe void SetCustomField (global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback p0, string p1, global::Java.Lang.Integer p2)
		{
			// Looked up with the Integer descriptor; a wrong descriptor would resolve no method or
			// a different overload.
			if (id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Integer_ == IntPtr.Zero)
				id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/Integer;)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Local reference to the boxed Integer, released below with the other two.
			IntPtr native_p2 = JNIEnv.ToLocalJniHandle (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Integer_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}

		/// <summary>
		/// Overload whose value is a boxed java.lang.Long.
		/// </summary>
		static IntPtr id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Long_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']/method[@name='setCustomField' and count(parameter)=3 and parameter[1][@type='com.galmeria.asyncs.customfields.CustomFieldsCallback'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.Long']]"
		[Register ("setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/Long;)V", "")]
		public virtual unsafe void SetCustomField (global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback p0, string p1, global::Java.Lang.Long p2)
		{
			// Resolved with the Long descriptor on the first call.
			if (id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Long_ == IntPtr.Zero)
				id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/Long;)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Local reference to the boxed Long for the duration of the call.
			IntPtr native_p2 = JNIEnv.ToLocalJniHandle (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_Long_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}

		/// <summary>
		/// Overload that takes a string value, so both the name and the value become new Java
		/// strings.
		/// </summary>
		static IntPtr id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/class[@name='CustomFieldInvocationClass']/method[@name='setCustomField' and count(parameter)=3 and parameter[1][@type='com.galmeria.asyncs.customfields.CustomFieldsCallback'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register ("setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public virtual unsafe void SetCustomField (global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback p0, string p1, string p2)
		{
			// The descriptor lists String twice: field name, then value.
			if (id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setCustomField", "(Lcom/galmeria/asyncs/customfields/CustomFieldsCallback;Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The second NewString makes a separate local reference for the value.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCustomField_Lcom_galmeria_asyncs_customfields_CustomFieldsCallback_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			// Frees the callback and both strings.
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}

	[global::Android.Runtime.Register ("com/galmeria/asyncs/customfields/CustomFieldsCallback", DoNotGenerateAcw=true)]
	internal partial class ICustomFieldsCallbackInvoker : global::Java.Lang.Object, global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback {

		/// <summary>
		/// Global reference to the wrapped object's concrete class, owned by this invoker until
		/// Dispose.
		/// </summary>
		IntPtr class_ref;
		/// <summary>
		/// Interface class handle, used by Validate to check incoming objects.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/galmeria/asyncs/customfields/CustomFieldsCallback");

		protected override global::System.Type ThresholdType {
			get { return typeof (ICustomFieldsCallbackInvoker); }
		}

		/// <summary>
		/// Returns the per-instance class used for callback method lookups.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Gives callers an ICustomFieldsCallback for a raw handle.
		/// </summary>
		public static new ICustomFieldsCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles whose objects do not implement CustomFieldsCallback, before the base
		/// constructor stores them.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.galmeria.asyncs.customfields.CustomFieldsCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Guarded delete, then the field is zeroed, so repeated Dispose calls free the
			// reference only once.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ICustomFieldsCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Local class reference, replaced by a global one and then freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for Java calls to GetCustomFielsCallback, spelled as in the Java
		/// interface.
		/// </summary>
		static Delegate cb_GetCustomFielsCallback_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetGetCustomFielsCallback_Ljava_util_ArrayList_Handler ()
		{
			if (cb_GetCustomFielsCallback_Ljava_util_ArrayList_ == null)
				cb_GetCustomFielsCallback_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetCustomFielsCallback_Ljava_util_ArrayList_);
			return cb_GetCustomFielsCallback_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Turns the Java ArrayList handle into a C# IList&lt;string&gt; and forwards it.
		/// </summary>
		static void n_GetCustomFielsCallback_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// FromJniHandle with DoNotTransfer wraps the list without taking the caller's
			// reference.
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetCustomFielsCallback (p0);
		}
#pragma warning restore 0169

		IntPtr id_GetCustomFielsCallback_Ljava_util_ArrayList_;

		/// <summary>
		/// Calls GetCustomFielsCallback on the wrapped Java object, converting the C# list first.
		/// </summary>
		public unsafe void GetCustomFielsCallback (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_GetCustomFielsCallback_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_GetCustomFielsCallback_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "GetCustomFielsCallback", "(Ljava/util/ArrayList;)V");
			// Creates a Java list local reference for the argument; it is deleted after the call.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			// The argument array lives on the stack for this call only, with one slot for the one
			// parameter in the descriptor.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_GetCustomFielsCallback_Ljava_util_ArrayList_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for SetCustomFieldCallback, whose argument is a primitive boolean.
		/// </summary>
		static Delegate cb_SetCustomFieldCallback_Z;
#pragma warning disable 0169
		static Delegate GetSetCustomFieldCallback_ZHandler ()
		{
			if (cb_SetCustomFieldCallback_Z == null)
				cb_SetCustomFieldCallback_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetCustomFieldCallback_Z);
			return cb_SetCustomFieldCallback_Z;
		}

		/// <summary>
		/// The primitive arrives directly as a bool, so only the this handle needs translating.
		/// </summary>
		static void n_SetCustomFieldCallback_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCustomFieldCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID for the (Z)V callback.
		/// </summary>
		IntPtr id_SetCustomFieldCallback_Z;

		public unsafe void SetCustomFieldCallback (bool p0)
		{
			if (id_SetCustomFieldCallback_Z == IntPtr.Zero)
				id_SetCustomFieldCallback_Z = JNIEnv.GetMethodID (class_ref, "SetCustomFieldCallback", "(Z)V");
			// One stack slot for the boolean. A primitive needs no local reference, so nothing is
			// deleted afterwards.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_SetCustomFieldCallback_Z, __args);
		}

	}

}

namespace Com.Galmeria.Asyncs.Optout {
	[global::Android.Runtime.Register ("com/galmeria/asyncs/optout/OptOutCallback", DoNotGenerateAcw=true)]
	internal partial class IOptOutCallbackInvoker : global::Java.Lang.Object, global::Com.Galmeria.Asyncs.Optout.IOptOutCallback {

		/// <summary>
		/// Concrete-class global reference for the wrapped OptOutCallback object.
		/// </summary>
		IntPtr class_ref;
		/// <summary>
		/// Interface class handle used to check handles in Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/galmeria/asyncs/optout/OptOutCallback");

		protected override global::System.Type ThresholdType {
			get { return typeof (IOptOutCallbackInvoker); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Returns an IOptOutCallback for a raw handle, with ownership set by transfer.
		/// </summary>
		public static new IOptOutCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Optout.IOptOutCallback> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException for objects that do not implement OptOutCallback.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.galmeria.asyncs.optout.OptOutCallback"));
			return handle;
		}

		/// <summary>
		/// Frees the global class reference once, then disposes the base.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validates the handle first, then keeps a global reference to its concrete class.
		/// </summary>
		public IOptOutCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for GetOptOutResult, which receives two object arguments from Java.
		/// </summary>
		static Delegate cb_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_;
#pragma warning disable 0169
		static Delegate GetGetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_Handler ()
		{
			if (cb_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_ == null)
				cb_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_);
			return cb_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Maps both argument handles to managed wrappers without taking ownership and forwards
		/// them.
		/// </summary>
		static void n_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Asyncs.Optout.IOptOutCallback __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Optout.IOptOutCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			GalmeriaService.OptOutValues p0 = global::Java.Lang.Object.GetObject<GalmeriaService.OptOutValues> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Boolean p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.GetOptOutResult (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID for GetOptOutResult.
		/// </summary>
		IntPtr id_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_;

		public unsafe void GetOptOutResult (global::Com.Galmeria.GalmeriaService.OptOutValues p0, global::Java.Lang.Boolean p1)
		{
			if (id_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_ == IntPtr.Zero)
				id_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "GetOptOutResult", "(Lcom/galmeria/Galmeria$OptOutValues;Ljava/lang/Boolean;)V");
			// Two stack slots, one per descriptor parameter. Both values are existing Java objects
			// passed by handle, so nothing is freed after the call.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_GetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_, __args);
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.asyncs.optout']/class[@name='OptOutInvocationClass']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/optout/OptOutInvocationClass", DoNotGenerateAcw=true)]
	public class OptOutInvocationClass : global::Java.Lang.Object {
		/// <summary>
		/// Class handle cache for OptOutInvocationClass, filled on the first read of class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/asyncs/optout/OptOutInvocationClass", ref java_class_handle);
			}
		}

		/// <summary>
		/// Wraps an existing Java instance without creating a new one.
		/// </summary>
		protected OptOutInvocationClass (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Constructor ID, looked up once for direct construction.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria.asyncs.optout']/class[@name='OptOutInvocationClass']/constructor[@name='OptOutInvocationClass' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public OptOutInvocationClass () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Leaves an already attached Java peer in place.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Subclasses are created through their own runtime type instead of the cached
				// constructor.
				if (GetType () != typeof (OptOutInvocationClass)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Allocates the exact type, then runs its constructor in FinishCreateInstance.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Binds this type to the cached Java class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Managed type reported for the binding.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (OptOutInvocationClass); }
		}

		/// <summary>
		/// Method ID cache for inboxOptOut: a callback plus a primitive boolean, void return.
		/// </summary>
		static IntPtr id_inboxOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.optout']/class[@name='OptOutInvocationClass']/method[@name='inboxOptOut' and count(parameter)=2 and parameter[1][@type='com.galmeria.asyncs.optout.OptOutCallback'] and parameter[2][@type='boolean']]"
		[Register ("inboxOptOut", "(Lcom/galmeria/asyncs/optout/OptOutCallback;Z)V", "")]
		public virtual unsafe void InboxOptOut (global::Com.Galmeria.Asyncs.Optout.IOptOutCallback p0, bool p1)
		{
			// Resolved by name and descriptor on the first call.
			if (id_inboxOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z == IntPtr.Zero)
				id_inboxOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z = JNIEnv.GetMethodID (class_ref, "inboxOptOut", "(Lcom/galmeria/asyncs/optout/OptOutCallback;Z)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			// Two stack slots: the callback reference, then the boolean, in descriptor order.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			// The boolean is passed by value as a JNI primitive.
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_inboxOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z, __args);
			// Only the callback created a local reference, so only that one is deleted.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Method ID cache for pushOptOut, with the same shape as inboxOptOut.
		/// </summary>
		static IntPtr id_pushOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.optout']/class[@name='OptOutInvocationClass']/method[@name='pushOptOut' and count(parameter)=2 and parameter[1][@type='com.galmeria.asyncs.optout.OptOutCallback'] and parameter[2][@type='boolean']]"
		[Register ("pushOptOut", "(Lcom/galmeria/asyncs/optout/OptOutCallback;Z)V", "")]
		public virtual unsafe void PushOptOut (global::Com.Galmeria.Asyncs.Optout.IOptOutCallback p0, bool p1)
		{
			if (id_pushOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z == IntPtr.Zero)
				id_pushOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z = JNIEnv.GetMethodID (class_ref, "pushOptOut", "(Lcom/galmeria/asyncs/optout/OptOutCallback;Z)V");
			// Local reference for the callback, valid for this call only.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// Virtual call on the wrapped instance. The result comes back only through the
			// callback.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_pushOptOut_Lcom_galmeria_asyncs_optout_OptOutCallback_Z, __args);
			// Releases the callback reference; the boolean needs no clean-up.
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

}
