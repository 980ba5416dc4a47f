/*
 * Exposes to managed code a Java AsyncTask that takes strings and returns a Boolean, together with
 * its addDeviceTags, doInBackground and onPostExecute methods. Managed calls go to Java through
 * JNI using a cached class handle and cached method IDs. Java calls reach managed overrides
 * through the n_ callbacks that the Get...Handler methods supply. Tag lists cross the boundary as
 * java.util.ArrayList: they are built from an IList<string> on the way out and wrapped as a
 * JavaList<string> on the way in. Each local reference made here for an argument is deleted in a
 * finally block once the Java call ends.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria.Asyncs.Tags {
	/// <summary>
	/// <para>Used for adding tags to the galmeria Device Tags cache.</para>
	/// </summary>
	/// <java-name>
	/// com/galmeria/asyncs/tags/AddDeviceTagsAsync
	/// </java-name>
	[global::Android.Runtime.Register ("com/galmeria/asyncs/tags/AddDeviceTagsAsync", DoNotGenerateAcw=true)]
	public partial class AddDeviceTagsAsync : global::Android.OS.AsyncTask {
		/// <summary>
		/// Class reference cached by class_ref after the first FindClass lookup.
		/// </summary>
		internal static new IntPtr java_class_handle;

		static IntPtr id_ctor_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;

		/// <summary>
		/// Wraps an existing Java instance. The transfer value decides whether this wrapper owns
		/// the passed reference.
		/// </summary>
		protected AddDeviceTagsAsync (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The base entry point ignores the objects it receives and runs the typed overload with an
		/// empty string array. The resulting Boolean is already a Java object, so it is returned as
		/// is.
		/// </summary>
		protected override global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] native_p0)
		{
			return DoInBackground (new string [0]);
		}

		internal static IntPtr class_ref {
			get {
				// The lookup happens once; later reads reuse the handle stored in
				// java_class_handle.
				return JNIEnv.FindClass ("com/galmeria/asyncs/tags/AddDeviceTagsAsync", ref java_class_handle);
			}
		}

		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AddDeviceTagsAsync); }
		}
	
		static Delegate cb_addDeviceTags_Ljava_util_ArrayList_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on AddDeviceTags names this method. It creates the callback
		/// delegate once and returns the cached one afterwards.
		/// </summary>
		static Delegate GetAddDeviceTags_Ljava_util_ArrayList_Handler ()
		{
			if (cb_addDeviceTags_Ljava_util_ArrayList_ == null)
				cb_addDeviceTags_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AddDeviceTags_Ljava_util_ArrayList_);
			return cb_addDeviceTags_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Runs when Java calls addDeviceTags on an object with a managed override. The ArrayList
		/// is wrapped as a JavaList&lt;string&gt; without taking ownership, so Java keeps its
		/// reference.
		/// </summary>
		static void n_AddDeviceTags_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.AddDeviceTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.AddDeviceTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.AddDeviceTags (p0);
		}
#pragma warning restore 0169

		static IntPtr id_addDeviceTags_Ljava_util_ArrayList_;

		[Register ("addDeviceTags", "(Ljava/util/ArrayList;)V", "GetAddDeviceTags_Ljava_util_ArrayList_Handler")]
		public virtual unsafe void AddDeviceTags (global::System.Collections.Generic.IList<string> p0)
		{
			// The method ID is resolved on the first call only and is shared by every instance.
			if (id_addDeviceTags_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_addDeviceTags_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "addDeviceTags", "(Ljava/util/ArrayList;)V");
			// Turns the managed list into a local JNI reference for the java.util.ArrayList
			// parameter. The finally block deletes it whether the call returns or throws.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// A plain wrapper makes a virtual call. For a managed subclass, the Java
				// implementation is called nonvirtually so that the call does not come back into
				// the managed override.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_addDeviceTags_Ljava_util_ArrayList_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addDeviceTags", "(Ljava/util/ArrayList;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_doInBackground_arrayLjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDoInBackground_arrayLjava_lang_String_Handler ()
		{
			if (cb_doInBackground_arrayLjava_lang_String_ == null)
				cb_doInBackground_arrayLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_String_);
			return cb_doInBackground_arrayLjava_lang_String_;
		}

		/// <summary>
		/// Java's doInBackground(String[]) callback reads the Java array into a managed string
		/// array and runs the override. The override's Boolean is returned to Java as a new local
		/// reference.
		/// </summary>
		static IntPtr n_DoInBackground_arrayLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.AddDeviceTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.AddDeviceTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string[] p0 = (string[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (string));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DoInBackground (p0));
			// Element changes made by the override are copied back into the Java array. The copy
			// is skipped when GetArray returned null.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_doInBackground_arrayLjava_lang_String_;

		[Register ("doInBackground", "([Ljava/lang/String;)Ljava/lang/Boolean;", "GetDoInBackground_arrayLjava_lang_String_Handler")]
		protected virtual unsafe global::Java.Lang.Boolean DoInBackground (params string[] p0)
		{
			if (id_doInBackground_arrayLjava_lang_String_ == IntPtr.Zero)
				id_doInBackground_arrayLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/String;)Ljava/lang/Boolean;");
			// For three tags, this builds a Java String array of length three. Its local reference
			// is released in the finally block.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Takes the same virtual or nonvirtual route as AddDeviceTags. The Boolean's local
				// reference is transferred to the returned wrapper.
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/String;)Ljava/lang/Boolean;"), __args), JniHandleOwnership.TransferLocalRef);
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
		/// Handles Java's onPostExecute call by borrowing the Boolean handle and passing the
		/// wrapped value to the managed override.
		/// </summary>
		static void n_OnPostExecute_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.AddDeviceTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.AddDeviceTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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
				// The Boolean goes over as its existing handle, so no extra local reference has to
				// be freed afterwards.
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
