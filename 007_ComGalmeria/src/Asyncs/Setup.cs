/*
 * Bridges a Java AsyncTask into managed code so that each member either calls the matching Java
 * method through JNI or lets Java call a managed override. Method IDs and the class handle are
 * looked up once and kept in static fields that all instances share. Java reaches managed code
 * through an n_ callback: a Get...Handler hands the runtime a cached delegate, and the callback
 * wraps the raw handles before calling the virtual member. By default that member calls straight
 * back into Java. The observer lives only on the Java side and is read and written through
 * getmObserver and setmObserver.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria.Asyncs {
	/// <java-name>
	/// com/galmeria/asyncs/Setup
	/// </java-name>
	[global::Android.Runtime.Register ("com/galmeria/asyncs/Setup", DoNotGenerateAcw=true)]
	public partial class Setup : global::Android.OS.AsyncTask {
		/// <summary>
		/// Cached JNI class reference that FindClass fills in on the first read of class_ref. It
		/// hides the base class field of the same name, so this type keeps its own handle.
		/// </summary>
		internal static new IntPtr java_class_handle;

		/// <summary>
		/// Used by the runtime to wrap an existing Java object. The transfer value says whether the
		/// wrapper takes over the given reference or only borrows it.
		/// </summary>
		protected Setup (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The base AsyncTask entry point does not forward the objects passed to it. It calls the
		/// typed overload with an empty Void array and returns that overload's Boolean as the plain
		/// Java object.
		/// </summary>
		protected override global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] native_p0)
		{
			return DoInBackground (new global::Java.Lang.Void [0]);
		}

		/// <summary>
		/// FindClass stores the resolved handle in java_class_handle, so every read after the first
		/// returns the cached value without another lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/asyncs/Setup", ref java_class_handle);
			}
		}

		/// <summary>
		/// Paired with ThresholdType to pick between a virtual and a nonvirtual Java call in each
		/// instance method below.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// When the runtime type is exactly this class, the object is a plain wrapper and Java may
		/// dispatch virtually. A managed subclass differs, and calls are then made nonvirtually
		/// against this class so that Java does not route them back into the managed override and
		/// loop.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (Setup); }
		}
	
		/// <summary>
		/// Static method ID for getInstance. It is resolved on the first read of Instance and
		/// reused afterwards.
		/// </summary>
		static IntPtr id_getInstance;
		public static unsafe global::Com.Galmeria.Asyncs.Setup Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs']/class[@name='Setup']/method[@name='getInstance' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getInstance", "()Lcom/galmeria/asyncs/Setup;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/galmeria/asyncs/Setup;");
				try {
					// Calls the static Java getInstance on every read. The returned local
					// reference is transferred to the wrapper, which then owns and releases it, so
					// callers must not delete it.
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Setup> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}	

		/// <summary>
		/// Delegate for Java's doInBackground(Void[]) callback, built once by the handler method
		/// below.
		/// </summary>
		static Delegate cb_doInBackground_arrayLjava_lang_Void_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on DoInBackground names this method, so the runtime calls it when
		/// binding the native method. It creates the delegate on the first call and returns the
		/// same delegate on every later call.
		/// </summary>
		static Delegate GetDoInBackground_arrayLjava_lang_Void_Handler ()
		{
			if (cb_doInBackground_arrayLjava_lang_Void_ == null)
				cb_doInBackground_arrayLjava_lang_Void_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Void_);
			return cb_doInBackground_arrayLjava_lang_Void_;
		}

		/// <summary>
		/// Entry point when Java calls doInBackground on an object with a managed override. Both
		/// handles are wrapped with DoNotTransfer because Java still owns the references it passed
		/// in.
		/// </summary>
		static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Setup __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Setup> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
			// The managed result becomes a new local reference, which Java receives as the
			// method's return value.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DoInBackground (p0));
			// Any element changes made by the managed code are written back into the Java array.
			// When GetArray yielded null there is nothing to copy, so this step is skipped.
			if (p0 != null)
				JNIEnv.CopyArray<global::Java.Lang.Void>(p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_doInBackground_arrayLjava_lang_Void_;

		[Register ("doInBackground", "([Ljava/lang/Void;)Ljava/lang/Boolean;", "GetDoInBackground_arrayLjava_lang_Void_Handler")]
		protected virtual unsafe global::Java.Lang.Boolean DoInBackground (params global::Java.Lang.Void[] p0)
		{
			if (id_doInBackground_arrayLjava_lang_Void_ == IntPtr.Zero)
				id_doInBackground_arrayLjava_lang_Void_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/Void;)Ljava/lang/Boolean;");
			// Builds a Java array from the managed elements; an empty managed array gives a Java
			// array of length zero. The finally block deletes this local reference even if the
			// Java call throws.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// A plain wrapper uses the cached ID with a virtual call. A subclass instead looks
				// up the ID again on each call and invokes this class's Java implementation
				// nonvirtually.
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_Void_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Void;)Ljava/lang/Boolean;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate for the getmObserver callback from Java, created on first request.
		/// </summary>
		static Delegate cb_getmObserver;
#pragma warning disable 0169
		static Delegate GetGetmObserverHandler ()
		{
			if (cb_getmObserver == null)
				cb_getmObserver = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetmObserver);
			return cb_getmObserver;
		}

		/// <summary>
		/// Runs when Java calls getmObserver on an object with a managed override. The observer
		/// from the override is returned to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetmObserver (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Asyncs.Setup __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Setup> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetmObserver ());
		}
#pragma warning restore 0169

		static IntPtr id_getmObserver;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs']/class[@name='Setup']/method[@name='getmObserver' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getmObserver", "()Lcom/galmeria/GalmeriaObserver;", "GetGetmObserverHandler")]
		public virtual unsafe global::Com.Galmeria.IGalmeriaObserver GetmObserver ()
		{
			if (id_getmObserver == IntPtr.Zero)
				id_getmObserver = JNIEnv.GetMethodID (class_ref, "getmObserver", "()Lcom/galmeria/GalmeriaObserver;");
			try {
				// Reads the observer from the Java object. The wrapper takes over the returned
				// local reference, so no explicit delete follows.
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.IGalmeriaObserver> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_getmObserver), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.IGalmeriaObserver> (JNIEnv.CallNonvirtualObjectMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getmObserver", "()Lcom/galmeria/GalmeriaObserver;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_onPostExecute_Ljava_lang_Boolean_;
#pragma warning disable 0169
		static Delegate GetOnPostExecute_Ljava_lang_Boolean_Handler ()
		{
			if (cb_onPostExecute_Ljava_lang_Boolean_ == null)
				cb_onPostExecute_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPostExecute_Ljava_lang_Boolean_);
			return cb_onPostExecute_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Handles Java's onPostExecute call. The Boolean argument is borrowed rather than owned
		/// and is passed to the managed override.
		/// </summary>
		static void n_OnPostExecute_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Setup __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Setup> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Boolean p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPostExecute (p0);
		}
#pragma warning restore 0169

		static IntPtr id_onPostExecute_Ljava_lang_Boolean_;

		[Register ("onPostExecute", "(Ljava/lang/Boolean;)V", "GetOnPostExecute_Ljava_lang_Boolean_Handler")]
		protected virtual unsafe void OnPostExecute (global::Java.Lang.Boolean p0)
		{
			if (id_onPostExecute_Ljava_lang_Boolean_ == IntPtr.Zero)
				id_onPostExecute_Ljava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "onPostExecute", "(Ljava/lang/Boolean;)V");
			try {
				// The Boolean travels as its existing handle in a one-slot argument buffer on the
				// stack. Because no new local reference is created, the finally block has nothing
				// to release.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPostExecute_Ljava_lang_Boolean_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPostExecute", "(Ljava/lang/Boolean;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_setmObserver_Lcom_galmeria_GalmeriaObserver_;
#pragma warning disable 0169
		static Delegate GetSetmObserver_Lcom_galmeria_GalmeriaObserver_Handler ()
		{
			if (cb_setmObserver_Lcom_galmeria_GalmeriaObserver_ == null)
				cb_setmObserver_Lcom_galmeria_GalmeriaObserver_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetmObserver_Lcom_galmeria_GalmeriaObserver_);
			return cb_setmObserver_Lcom_galmeria_GalmeriaObserver_;
		}

		/// <summary>
		/// Handles Java's setmObserver call. It wraps the observer handle without taking ownership
		/// and passes the result to the managed override.
		/// </summary>
		static void n_SetmObserver_Lcom_galmeria_GalmeriaObserver_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Setup __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Setup> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Galmeria.IGalmeriaObserver p0 = global::Java.Lang.Object.GetObject<global::Com.Galmeria.IGalmeriaObserver> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetmObserver (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setmObserver_Lcom_galmeria_GalmeriaObserver_;

		[Register ("setmObserver", "(Lcom/galmeria/GalmeriaObserver;)V", "GetSetmObserver_Lcom_galmeria_GalmeriaObserver_Handler")]
		public virtual unsafe void SetmObserver (global::Com.Galmeria.IGalmeriaObserver p0)
		{
			if (id_setmObserver_Lcom_galmeria_GalmeriaObserver_ == IntPtr.Zero)
				id_setmObserver_Lcom_galmeria_GalmeriaObserver_ = JNIEnv.GetMethodID (class_ref, "setmObserver", "(Lcom/galmeria/GalmeriaObserver;)V");
			try {
				// The observer's own handle is the single argument, so the Java object stores a
				// reference to that same observer instance.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setmObserver_Lcom_galmeria_GalmeriaObserver_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setmObserver", "(Lcom/galmeria/GalmeriaObserver;)V"), __args);
			} finally {
			}
		}

	}
}
