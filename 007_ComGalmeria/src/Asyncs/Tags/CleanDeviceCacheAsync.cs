/*
 * Exposes to managed code a Java AsyncTask that takes no input, returns a Boolean, and has a
 * clearDeviceTagsCache method. A call from C# looks up the Java method ID once, stores it in a
 * static field, and then invokes the Java method on the wrapped object. When Java calls one of
 * these methods on an object with a managed override, it enters through an n_ callback. The
 * matching Get...Handler supplies that callback's delegate, and the callback forwards to the
 * virtual C# member. Under the AsyncTask contract, the Boolean from the background step is the
 * value onPostExecute receives.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria.Asyncs.Tags {
	/// <summary>
	/// <para>Used for removing all the tags from the galmeria Device Tags cache.</para>
	/// </summary>
	/// <java-name>
	/// com/galmeria/asyncs/tags/CleanDeviceCacheAsync
	/// </java-name>
	[global::Android.Runtime.Register ("com/galmeria/asyncs/tags/CleanDeviceCacheAsync", DoNotGenerateAcw=true)]
	public partial class CleanDeviceCacheAsync : global::Android.OS.AsyncTask {
		/// <summary>
		/// Cached class handle, filled in by the first read of class_ref.
		/// </summary>
		internal static new IntPtr java_class_handle;

		static IntPtr id_ctor_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;

		/// <summary>
		/// Wraps an existing Java instance. The transfer value decides whether the wrapper owns the
		/// passed reference.
		/// </summary>
		protected CleanDeviceCacheAsync (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The base entry point passes an empty Void array to the typed overload and returns its
		/// Boolean unchanged as a Java object.
		/// </summary>
		protected override global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] native_p0)
		{
			return DoInBackground (new global::Java.Lang.Void [0]);
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/asyncs/tags/CleanDeviceCacheAsync", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used together with ThresholdType to choose between a virtual call for a plain wrapper
		/// and a nonvirtual call for a managed subclass, which keeps Java from looping back into
		/// the override.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CleanDeviceCacheAsync); }
		}
	
		static Delegate cb_clearDeviceTagsCache;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on ClearDeviceTagsCache names this method. It builds the delegate
		/// once and then reuses it.
		/// </summary>
		static Delegate GetClearDeviceTagsCacheHandler ()
		{
			if (cb_clearDeviceTagsCache == null)
				cb_clearDeviceTagsCache = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearDeviceTagsCache);
			return cb_clearDeviceTagsCache;
		}

		/// <summary>
		/// Runs when Java calls clearDeviceTagsCache on an object with a managed override. There is
		/// no argument to convert, only the target object to wrap without taking ownership.
		/// </summary>
		static void n_ClearDeviceTagsCache (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Asyncs.Tags.CleanDeviceCacheAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.CleanDeviceCacheAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearDeviceTagsCache ();
		}
#pragma warning restore 0169

		static IntPtr id_clearDeviceTagsCache;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/class[@name='CleanDeviceCacheAsync']/method[@name='clearDeviceTagsCache' and count(parameter)=0]"
		[global::Android.Runtime.Register ("clearDeviceTagsCache", "()V", "GetClearDeviceTagsCacheHandler")]
		public virtual unsafe void ClearDeviceTagsCache ()
		{
			// The ID is looked up on the first call only. It takes no arguments, so no argument
			// buffer is built.
			if (id_clearDeviceTagsCache == IntPtr.Zero)
				id_clearDeviceTagsCache = JNIEnv.GetMethodID (class_ref, "clearDeviceTagsCache", "()V");
			try {

				// A plain wrapper uses the cached ID. A subclass resolves the ID again and calls
				// this class's Java version directly.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_clearDeviceTagsCache);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearDeviceTagsCache", "()V"));
			} finally {
			}
		}

		static Delegate cb_doInBackground_arrayLjava_lang_Void_;
#pragma warning disable 0169
		static Delegate GetDoInBackground_arrayLjava_lang_Void_Handler ()
		{
			if (cb_doInBackground_arrayLjava_lang_Void_ == null)
				cb_doInBackground_arrayLjava_lang_Void_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Void_);
			return cb_doInBackground_arrayLjava_lang_Void_;
		}

		/// <summary>
		/// Java's doInBackground(Void[]) callback wraps the array, runs the override, and returns
		/// its Boolean to Java as a new local reference.
		/// </summary>
		static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.CleanDeviceCacheAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.CleanDeviceCacheAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DoInBackground (p0));
			// Writes the override's element changes back into the Java array. This is skipped when
			// GetArray yielded null.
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
			// An empty managed array gives a Java Void array of length zero. The finally block
			// deletes the local reference even if the call throws.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The Boolean's local reference is handed to the wrapper, so the caller owns a
				// live Java Boolean.
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_Void_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Void;)Ljava/lang/Boolean;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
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
		/// Handles Java's onPostExecute callback. It borrows the Boolean handle and passes the
		/// wrapped value to the managed override.
		/// </summary>
		static void n_OnPostExecute_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.CleanDeviceCacheAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.CleanDeviceCacheAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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
				JValue* __args = stackalloc JValue [1];
				// The Boolean is passed by its existing handle, so the finally block has nothing
				// to release.
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPostExecute_Ljava_lang_Boolean_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPostExecute", "(Ljava/lang/Boolean;)V"), __args);
			} finally {
			}
		}

	}
}
