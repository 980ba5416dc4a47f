/*
 * Bridges a Java AsyncTask with no input whose background step returns a list of strings, together
 * with its getDeviceTags method. A managed call resolves the Java method ID once, keeps it in a
 * static field, and invokes the method on the wrapped Java object. Java calls on an object with a
 * managed override arrive at an n_ callback, whose delegate comes from the matching Get...Handler,
 * and the callback forwards to the virtual C# member. Lists travel as java.util.ArrayList and are
 * wrapped as or converted from IList<string> at each crossing. Local references created for
 * arguments are freed in finally blocks.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria.Asyncs.Tags {
	/// <summary>
	/// <para>Used for getting all Device tags from galmeria server.</para>
	/// </summary>
	/// <java-name>
	/// com/galmeria/asyncs/tags/GetDeviceTagsAsync
	/// </java-name>
	[global::Android.Runtime.Register ("com/galmeria/asyncs/tags/GetDeviceTagsAsync", DoNotGenerateAcw=true)]
	public partial class GetDeviceTagsAsync : global::Android.OS.AsyncTask {
		/// <summary>
		/// Class handle cached after the first FindClass lookup through class_ref.
		/// </summary>
		internal static new IntPtr java_class_handle;

		static IntPtr id_ctor_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;

		/// <summary>
		/// Wraps an existing Java instance. The transfer value says whether the wrapper owns the
		/// reference.
		/// </summary>
		protected GetDeviceTagsAsync (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The base entry point calls the typed overload with an empty Void array and casts the
		/// list it returns to a Java object. That cast succeeds for a Java-backed list such as the
		/// JavaList that FromJniHandle returns.
		/// </summary>
		protected override global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] native_p0)
		{
			return (global::Java.Lang.Object) DoInBackground (new global::Java.Lang.Void [0]);
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/asyncs/tags/GetDeviceTagsAsync", ref java_class_handle);
			}
		}

		/// <summary>
		/// Works with ThresholdType so that a plain wrapper uses a virtual call. A managed subclass
		/// uses a nonvirtual call to this class's Java code instead of recursing into itself.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GetDeviceTagsAsync); }
		}
	
		static Delegate cb_doInBackground_arrayLjava_lang_Void_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on DoInBackground names this method. It builds the callback
		/// delegate on the first request only.
		/// </summary>
		static Delegate GetDoInBackground_arrayLjava_lang_Void_Handler ()
		{
			if (cb_doInBackground_arrayLjava_lang_Void_ == null)
				cb_doInBackground_arrayLjava_lang_Void_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Void_);
			return cb_doInBackground_arrayLjava_lang_Void_;
		}

		/// <summary>
		/// Java's doInBackground callback borrows the Void array and runs the override. It returns
		/// the override's list to Java as a new local reference to an ArrayList.
		/// </summary>
		static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.GetDeviceTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.GetDeviceTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
			IntPtr __ret = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.DoInBackground (p0));
			// Writes any element changes back into the Java array, and does nothing when GetArray
			// returned null.
			if (p0 != null)
				JNIEnv.CopyArray<global::Java.Lang.Void>(p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_doInBackground_arrayLjava_lang_Void_;

		[Register ("doInBackground", "([Ljava/lang/Void;)Ljava/util/ArrayList;", "GetDoInBackground_arrayLjava_lang_Void_Handler")]
		protected virtual unsafe global::System.Collections.Generic.IList<string> DoInBackground (params global::Java.Lang.Void[] p0)
		{
			if (id_doInBackground_arrayLjava_lang_Void_ == IntPtr.Zero)
				id_doInBackground_arrayLjava_lang_Void_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/Void;)Ljava/util/ArrayList;");
			// Creates the Java Void array argument, which has length zero for an empty managed
			// array. Its local reference is freed in the finally block even on an exception.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The wrapper takes over the returned ArrayList reference, so the caller holds a
				// live Java-backed list.
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_Void_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Void;)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getDeviceTags;
#pragma warning disable 0169
		static Delegate GetGetDeviceTagsHandler ()
		{
			if (cb_getDeviceTags == null)
				cb_getDeviceTags = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_GetDeviceTags);
			return cb_getDeviceTags;
		}

		/// <summary>
		/// Runs when Java calls getDeviceTags on an object with a managed override. Only the target
		/// object needs wrapping, since there are no arguments.
		/// </summary>
		static void n_GetDeviceTags (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Asyncs.Tags.GetDeviceTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.GetDeviceTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.GetDeviceTags ();
		}
#pragma warning restore 0169

		static IntPtr id_getDeviceTags;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/class[@name='GetDeviceTagsAsync']/method[@name='getDeviceTags' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getDeviceTags", "()V", "GetGetDeviceTagsHandler")]
		public virtual unsafe void GetDeviceTags ()
		{
			// Looked up once on the first call. No argument buffer is needed because the method
			// takes no parameters.
			if (id_getDeviceTags == IntPtr.Zero)
				id_getDeviceTags = JNIEnv.GetMethodID (class_ref, "getDeviceTags", "()V");
			try {

				// A plain wrapper uses the cached ID virtually. A subclass looks up the ID again
				// and calls the Java version nonvirtually.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_getDeviceTags);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceTags", "()V"));
			} finally {
			}
		}

		static Delegate cb_onPostExecute_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetOnPostExecute_Ljava_util_ArrayList_Handler ()
		{
			if (cb_onPostExecute_Ljava_util_ArrayList_ == null)
				cb_onPostExecute_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPostExecute_Ljava_util_ArrayList_);
			return cb_onPostExecute_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Handles Java's onPostExecute callback. It wraps the ArrayList as a
		/// JavaList&lt;string&gt; without owning it and passes that list to the managed override.
		/// </summary>
		static void n_OnPostExecute_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.GetDeviceTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.GetDeviceTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPostExecute (p0);
		}
#pragma warning restore 0169

		static IntPtr id_onPostExecute_Ljava_util_ArrayList_;

		[Register ("onPostExecute", "(Ljava/util/ArrayList;)V", "GetOnPostExecute_Ljava_util_ArrayList_Handler")]
		protected virtual unsafe void OnPostExecute (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_onPostExecute_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_onPostExecute_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "onPostExecute", "(Ljava/util/ArrayList;)V");
			// Converts the managed list into a local ArrayList reference for the call. For
			// example, two tags give a two-item list. The reference is deleted in the finally
			// block whether or not the call throws.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPostExecute_Ljava_util_ArrayList_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPostExecute", "(Ljava/util/ArrayList;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
