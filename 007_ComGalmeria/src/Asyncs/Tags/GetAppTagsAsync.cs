/*
 * Bridges a Java AsyncTask whose background step takes no input and returns a list of strings,
 * together with its getAppTags method. Results cross the boundary as java.util.ArrayList.
 * JavaList<string>.FromJniHandle wraps a list that Java returns, and ToLocalJniHandle turns a
 * managed list into a local reference before it is passed or returned to Java. Managed callers
 * reach Java through cached method IDs, and Java reaches managed overrides through the n_
 * callbacks supplied by the Get...Handler methods. Under the AsyncTask contract, the list from the
 * background step is what onPostExecute receives.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria.Asyncs.Tags {
	/// <summary>
	/// <para>Used for getting all Application tags from galmeria server.</para>
	/// </summary>
	/// <java-name>
	/// com/galmeria/asyncs/tags/GetAppTagsAsync
	/// </java-name>
	[global::Android.Runtime.Register ("com/galmeria/asyncs/tags/GetAppTagsAsync", DoNotGenerateAcw=true)]
	public partial class GetAppTagsAsync : global::Android.OS.AsyncTask {
		/// <summary>
		/// Cached class handle that FindClass fills in on the first read of class_ref.
		/// </summary>
		internal static new IntPtr java_class_handle;

		static IntPtr id_ctor_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;

		/// <summary>
		/// Wraps an existing Java instance, with transfer deciding whether the wrapper owns the
		/// reference.
		/// </summary>
		protected GetAppTagsAsync (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		protected override global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] native_p0)
		{
			// Runs the typed overload with an empty Void array and casts the returned list to a
			// Java object. The cast works only when the list is itself a Java object, as the
			// JavaList from FromJniHandle is.
			return (global::Java.Lang.Object) DoInBackground (new global::Java.Lang.Void [0]);
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/asyncs/tags/GetAppTagsAsync", ref java_class_handle);
			}
		}

		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GetAppTagsAsync); }
		}
	
		static Delegate cb_doInBackground_arrayLjava_lang_Void_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on DoInBackground names this method. It creates the delegate once
		/// and returns the cached one afterwards.
		/// </summary>
		static Delegate GetDoInBackground_arrayLjava_lang_Void_Handler ()
		{
			if (cb_doInBackground_arrayLjava_lang_Void_ == null)
				cb_doInBackground_arrayLjava_lang_Void_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Void_);
			return cb_doInBackground_arrayLjava_lang_Void_;
		}

		/// <summary>
		/// Runs when Java calls doInBackground on an object with a managed override. The handles
		/// are borrowed, and the override's list goes back to Java as the ArrayList result.
		/// </summary>
		static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.GetAppTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.GetAppTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
			// ToLocalJniHandle produces a new local reference, which becomes the return value Java
			// receives.
			IntPtr __ret = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.DoInBackground (p0));
			// Copies the override's element changes back into the Java array. This is skipped when
			// GetArray yielded null.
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
			// Builds a Java Void array from the managed elements, which has length zero for the
			// empty array the base entry point passes. The array is deleted in the finally block.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The returned ArrayList reference is transferred into the JavaList wrapper, so
				// the caller gets a live Java-backed list.
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_Void_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Void;)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getAppTags;
#pragma warning disable 0169
		static Delegate GetGetAppTagsHandler ()
		{
			if (cb_getAppTags == null)
				cb_getAppTags = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_GetAppTags);
			return cb_getAppTags;
		}

		/// <summary>
		/// Runs when Java calls getAppTags on an object with a managed override. It takes no
		/// arguments and only wraps the target object.
		/// </summary>
		static void n_GetAppTags (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Asyncs.Tags.GetAppTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.GetAppTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.GetAppTags ();
		}
#pragma warning restore 0169

		static IntPtr id_getAppTags;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/class[@name='GetAppTagsAsync']/method[@name='getAppTags' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getAppTags", "()V", "GetGetAppTagsHandler")]
		public virtual unsafe void GetAppTags ()
		{
			// The ID is resolved on the first call only and reused by every instance.
			if (id_getAppTags == IntPtr.Zero)
				id_getAppTags = JNIEnv.GetMethodID (class_ref, "getAppTags", "()V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_getAppTags);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppTags", "()V"));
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
		/// Handles Java's onPostExecute call. The ArrayList is wrapped as a JavaList&lt;string&gt;
		/// without taking ownership, so Java keeps its reference.
		/// </summary>
		static void n_OnPostExecute_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Asyncs.Tags.GetAppTagsAsync __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Asyncs.Tags.GetAppTagsAsync> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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
			// Turns the managed list into a local reference for the call; an empty list still
			// becomes an ArrayList with zero items. The finally block deletes the reference
			// afterwards.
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
