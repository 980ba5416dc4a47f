/*
 * Binds the Java activity class com/galmeria/activities/InboxMessage and its nested AsyncTask
 * OpenInboxMsg to C#, so managed code can call their Java methods and Java can reach managed
 * overrides. Calls from C# look up a JNI method or field ID once, keep it in a static field, and
 * invoke it on the object's Handle. They choose a virtual or non-virtual JNI call by comparing
 * GetType() with ThresholdType. Calls from Java enter through the static n_ methods, which the
 * Register attributes tie to lazily built delegates; each resolves the managed peer with GetObject
 * and forwards to the virtual member. All ID, class and delegate caches are static and shared by
 * every instance.
 */
using System;
using System.Text;

using Java.Interop;
using Android.Runtime;

namespace Com.Galmeria.Activities {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']"
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/activities/InboxMessage", DoNotGenerateAcw=true)]
	public partial class InboxMessage : global::Com.Galmeria.Activities.GalmeriaBaseActivity, global::Com.Galmeria.Listeners.IOnTaskCompleted {

		/// <summary>
		/// The value is held as a C# constant and also registered against the Java MARKET_URL
		/// field, so reading it needs no JNI call; C# callers get the literal compiled into them.
		/// </summary>
		[Register ("MARKET_URL")]
		protected const string MarketUrl = "market://";
		/// <summary>
		/// Class handle that JNIEnv.FindClass fills on the first read of class_ref and reuses
		/// afterwards; shared by all instances.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				// `new` hides the base activity's class_ref, so calls made here resolve against
				// InboxMessage and not against GalmeriaBaseActivity.
				return JNIEnv.FindClass ("com/galmeria/activities/InboxMessage", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used when a Java object already exists and a managed peer must wrap it; transfer tells
		/// the base whether this wrapper takes over the incoming JNI reference.
		/// </summary>
		protected InboxMessage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// ThresholdClass and ThresholdType mark this binding's boundary: the members below compare
		/// the runtime type with ThresholdType to pick the dispatch style, and use ThresholdClass
		/// as the class for the non-virtual call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType  {
			get { return typeof (InboxMessage); }
		}

		/// <summary>
		/// Cached JNI ID of the no-argument Java constructor, used only when the object is exactly
		/// InboxMessage.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/constructor[@name='InboxMessage' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public InboxMessage () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object is already attached, for example when Java
			// created the activity and this peer is being bound to it, so no second Java instance
			// may be made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A C# subclass needs a Java instance of its own Java type so that the overrides
				// registered for that type are reached; StartCreateInstance by managed type builds
				// it, while the cached id_ctor would only create a plain InboxMessage.
				if (GetType () != typeof (InboxMessage)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs only after SetHandle, so the managed peer is
					// already linked if that constructor calls back into overridden C# members.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Looked up on the first construction; later ones reuse the cached ID.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Kept in a static field so the delegate is built once and stays reachable for as long as
		/// Java may call through it.
		/// </summary>
		static Delegate cb_isMessageNull;
#pragma warning disable 0169
		/// <summary>
		/// Found by name through the third argument of the Register attribute on the MessageNull
		/// getter rather than called from C#, which is why the unused-member warning is silenced
		/// around it.
		/// </summary>
		static Delegate GetIsMessageNullHandler ()
		{
			if (cb_isMessageNull == null)
				cb_isMessageNull = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsMessageNull);
			return cb_isMessageNull;
		}

		/// <summary>
		/// Entry point for Java calls to isMessageNull: native__this belongs to the JNI caller,
		/// hence DoNotTransfer, and the answer comes from the virtual MessageNull, so a C# override
		/// wins.
		/// </summary>
		static bool n_IsMessageNull (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MessageNull;
		}
#pragma warning restore 0169

		static Delegate cb_setMessageNull_Z;
#pragma warning disable 0169
		static Delegate GetSetMessageNull_ZHandler ()
		{
			if (cb_setMessageNull_Z == null)
				cb_setMessageNull_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetMessageNull_Z);
			return cb_setMessageNull_Z;
		}

		/// <summary>
		/// Java calls the MessageNull setter through here, on the existing C# wrapper.
		/// </summary>
		static void n_SetMessageNull_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MessageNull = p0;
		}
#pragma warning restore 0169

		static IntPtr id_isMessageNull;
		static IntPtr id_setMessageNull_Z;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/field[@name='broadcastReceived']"
		[Register ("broadcastReceived")]
		protected bool BroadcastReceived {
			// The field is read directly with GetBooleanField rather than through a Java method,
			// so no virtual dispatch is involved and no subclass can intercept it.
			get {
				// The field ID is resolved lazily against class_ref and kept in
				// broadcastReceived_jfieldId for every later get or set.
				if (broadcastReceived_jfieldId == IntPtr.Zero)
					broadcastReceived_jfieldId = JNIEnv.GetFieldID (class_ref, "broadcastReceived", "Z");
				return JNIEnv.GetBooleanField (Handle, broadcastReceived_jfieldId);
			}
			set {
				if (broadcastReceived_jfieldId == IntPtr.Zero)
					broadcastReceived_jfieldId = JNIEnv.GetFieldID (class_ref, "broadcastReceived", "Z");
				try {

					JNIEnv.SetField (Handle, broadcastReceived_jfieldId, value);
				} finally {
				}
			}
		}
		static IntPtr broadcastReceived_jfieldId;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/method[@name='isMessageNull' and count(parameter)=0]"
		protected virtual bool MessageNull {
			[Register ("isMessageNull", "()Z", "GetIsMessageNullHandler")]
			get {
				if (id_isMessageNull == IntPtr.Zero)
					id_isMessageNull = JNIEnv.GetMethodID (class_ref, "isMessageNull", "()Z");
				try {
					// When the object is exactly InboxMessage a plain virtual call is enough. For
					// a C# subclass, its Java type overrides isMessageNull with a call back into
					// C#, so a virtual call made on behalf of base.MessageNull would loop; the
					// non-virtual call runs the InboxMessage Java code instead. That branch looks
					// up the method ID on every call rather than caching it.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_isMessageNull);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isMessageNull", "()Z"));
				} finally {
				}
			}
			[Register ("setMessageNull", "(Z)V", "GetSetMessageNull_ZHandler")]
			set {
				if (id_setMessageNull_Z == IntPtr.Zero)
					id_setMessageNull_Z = JNIEnv.GetMethodID (class_ref, "setMessageNull", "(Z)V");
				try {
					// Same dispatch rule as the getter; the bool is wrapped in a JValue as the
					// single argument.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setMessageNull_Z, new JValue (value));
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMessageNull", "(Z)V"), new JValue (value));
				} finally {
				}
			}
		}

		static Delegate cb_close_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetClose_Landroid_view_View_Handler ()
		{
			if (cb_close_Landroid_view_View_ == null)
				cb_close_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Close_Landroid_view_View_);
			return cb_close_Landroid_view_View_;
		}

		/// <summary>
		/// Java's close(View) lands here; both the activity and the View are wrapped without taking
		/// ownership of their references, then the virtual Close runs.
		/// </summary>
		static void n_Close_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Close (p0);
		}
#pragma warning restore 0169

		static IntPtr id_close_Landroid_view_View_;

		[Register ("close", "(Landroid/view/View;)V", "GetClose_Landroid_view_View_Handler")]
		public virtual unsafe void Close (global::Android.Views.View p0)
		{
			if (id_close_Landroid_view_View_ == IntPtr.Zero)
				id_close_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "close", "(Landroid/view/View;)V");
			try {
				// One-slot argument array on the stack that lives only for this call, which is why
				// the method is unsafe.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Exact type calls virtually; a subclass calls InboxMessage's Java close
				// non-virtually so its own override is not re-entered.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_close_Landroid_view_View_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "close", "(Landroid/view/View;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_getJson_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetJson_Ljava_lang_String_Handler ()
		{
			if (cb_getJson_Ljava_lang_String_ == null)
				cb_getJson_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetJson_Ljava_lang_String_);
			return cb_getJson_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument to a managed string, calls the virtual GetJson, and
		/// hands the JSONObject back as a new local reference for the Java caller.
		/// </summary>
		static IntPtr n_GetJson_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject __ret = __this.GetJson (p0);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		static IntPtr id_getJson_Ljava_lang_String_;

		[Register ("getJson", "(Ljava/lang/String;)Lorg/json/JSONObject;", "GetGetJson_Ljava_lang_String_Handler")]
		public virtual unsafe global::Org.Json.JSONObject GetJson (string p0)
		{
			if (id_getJson_Ljava_lang_String_ == IntPtr.Zero)
				id_getJson_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getJson", "(Ljava/lang/String;)Lorg/json/JSONObject;");
			// NewString makes a local reference needed only for this call; the finally block
			// deletes it on both the return and the exception path.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The returned JSONObject reference is adopted with TransferLocalRef, so the
				// wrapper owns it and nothing further is released here.
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getJson_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getJson", "(Ljava/lang/String;)Lorg/json/JSONObject;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_onPause;
#pragma warning disable 0169
		static Delegate GetOnPauseHandler ()
		{
			if (cb_onPause == null)
				cb_onPause = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnPause);
			return cb_onPause;
		}

		/// <summary>
		/// Java's onPause arrives here and goes to the virtual OnPause, so a C# override runs; when
		/// that override calls base.OnPause it reaches the non-virtual branch below.
		/// </summary>
		static void n_OnPause (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPause ();
		}
#pragma warning restore 0169

		static IntPtr id_onPause;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/method[@name='onPause' and count(parameter)=0]"
		[Register ("onPause", "()V", "GetOnPauseHandler")]
		public virtual unsafe void OnPause ()
		{
			if (id_onPause == IntPtr.Zero)
				id_onPause = JNIEnv.GetMethodID (class_ref, "onPause", "()V");
			try {

				// For a subclass the non-virtual call reaches InboxMessage's own Java onPause; a
				// virtual call would land back in the subclass override.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onPause);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPause", "()V"));
			} finally {
			}
		}

		static Delegate cb_onResume;
#pragma warning disable 0169
		static Delegate GetOnResumeHandler ()
		{
			if (cb_onResume == null)
				cb_onResume = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnResume);
			return cb_onResume;
		}

		/// <summary>
		/// Forwards Java's onResume to the virtual OnResume, by the same pattern as n_OnPause.
		/// </summary>
		static void n_OnResume (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnResume ();
		}
#pragma warning restore 0169

		static IntPtr id_onResume;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/method[@name='onResume' and count(parameter)=0]"
		[Register ("onResume", "()V", "GetOnResumeHandler")]
		public virtual unsafe void OnResume ()
		{
			if (id_onResume == IntPtr.Zero)
				id_onResume = JNIEnv.GetMethodID (class_ref, "onResume", "()V");
			try {

				// Exact type calls virtually; a subclass goes non-virtually to InboxMessage's
				// onResume so base.OnResume does not recurse.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onResume);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onResume", "()V"));
			} finally {
			}
		}

		static Delegate cb_onTaskCompleted;
#pragma warning disable 0169
		static Delegate GetOnTaskCompletedHandler ()
		{
			if (cb_onTaskCompleted == null)
				cb_onTaskCompleted = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnTaskCompleted);
			return cb_onTaskCompleted;
		}

		/// <summary>
		/// Forwards Java's onTaskCompleted to the virtual OnTaskCompleted, which also satisfies the
		/// IOnTaskCompleted interface for C# callers.
		/// </summary>
		static void n_OnTaskCompleted (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnTaskCompleted ();
		}
#pragma warning restore 0169

		static IntPtr id_onTaskCompleted;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/method[@name='onTaskCompleted' and count(parameter)=0]"
		[Register ("onTaskCompleted", "()V", "GetOnTaskCompletedHandler")]
		public virtual unsafe void OnTaskCompleted ()
		{
			if (id_onTaskCompleted == IntPtr.Zero)
				id_onTaskCompleted = JNIEnv.GetMethodID (class_ref, "onTaskCompleted", "()V");
			try {

				// Same threshold rule: a virtual call for exactly InboxMessage, a non-virtual one
				// to this class's Java method for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onTaskCompleted);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onTaskCompleted", "()V"));
			} finally {
			}
		}

		static Delegate cb_showErrorMessage;
#pragma warning disable 0169
		static Delegate GetShowErrorMessageHandler ()
		{
			if (cb_showErrorMessage == null)
				cb_showErrorMessage = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowErrorMessage);
			return cb_showErrorMessage;
		}

		/// <summary>
		/// Forwards Java's showErrorMessage to the protected virtual ShowErrorMessage on the
		/// resolved peer.
		/// </summary>
		static void n_ShowErrorMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Activities.InboxMessage __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowErrorMessage ();
		}
#pragma warning restore 0169

		static IntPtr id_showErrorMessage;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage']/method[@name='showErrorMessage' and count(parameter)=0]"
		[Register ("showErrorMessage", "()V", "GetShowErrorMessageHandler")]
		protected virtual unsafe void ShowErrorMessage ()
		{
			if (id_showErrorMessage == IntPtr.Zero)
				id_showErrorMessage = JNIEnv.GetMethodID (class_ref, "showErrorMessage", "()V");
			try {

				// The non-virtual branch lets a subclass override call base.ShowErrorMessage
				// without looping back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_showErrorMessage);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "showErrorMessage", "()V"));
			} finally {
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.activities']/class[@name='InboxMessage.OpenInboxMsg']"
		[global::Android.Runtime.RegisterAttribute ("com/galmeria/activities/InboxMessage$OpenInboxMsg", DoNotGenerateAcw=true)]
		public partial class OpenInboxMsg : global::Android.OS.AsyncTask {

			/// <summary>
			/// The nested Java class is named InboxMessage$OpenInboxMsg, the JVM form for a nested
			/// class, and keeps a class handle separate from the outer one.
			/// </summary>
			internal new static IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/activities/InboxMessage$OpenInboxMsg", ref java_class_handle);
				}
			}

			/// <summary>
			/// Wraps an existing Java task object; ownership of the incoming reference follows
			/// transfer.
			/// </summary>
			protected OpenInboxMsg (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType  {
				get { return typeof (OpenInboxMsg); }
			}

			static Delegate cb_doInBackground_arrayLjava_lang_Object_;
#pragma warning disable 0169
			static Delegate GetDoInBackground_arrayLjava_lang_Object_Handler ()
			{
				if (cb_doInBackground_arrayLjava_lang_Object_ == null)
					cb_doInBackground_arrayLjava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Object_);
				return cb_doInBackground_arrayLjava_lang_Object_;
			}

			/// <summary>
			/// Java passes an Object[]; GetArray copies it into a managed array, the virtual
			/// DoInBackground runs, and CopyArray writes the elements back so changes made by a C#
			/// override reach the Java caller. A null array skips the copy back. The result handle
			/// is made before that copy.
			/// </summary>
			static IntPtr n_DoInBackground_arrayLjava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Galmeria.Activities.InboxMessage.OpenInboxMsg __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage.OpenInboxMsg> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Object[] p0 = (global::Java.Lang.Object[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Object));
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DoInBackground (p0));
				if (p0 != null)
					JNIEnv.CopyArray (p0, native_p0);
				return __ret;
			}
#pragma warning restore 0169

			static IntPtr id_doInBackground_arrayLjava_lang_Object_;

			/// <summary>
			/// Two Java overloads named doInBackground exist, one over Object[] and one over
			/// Void[], each with its own method ID, delegate and signature; this one overrides
			/// AsyncTask's general form.
			/// </summary>
			[Register ("doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;", "GetDoInBackground_arrayLjava_lang_Object_Handler")]
			protected override unsafe global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] p0)
			{
				if (id_doInBackground_arrayLjava_lang_Object_ == IntPtr.Zero)
					id_doInBackground_arrayLjava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;");
				// NewArray builds a Java array of the arguments as a local reference, deleted in
				// finally after the call.
				IntPtr native_p0 = JNIEnv.NewArray (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					if (((object) this).GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_Object_, __args), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;"), __args), JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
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
			/// Same copy-in, call, copy-back sequence as the Object[] entry, typed to Void.
			/// </summary>
			static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Galmeria.Activities.InboxMessage.OpenInboxMsg __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage.OpenInboxMsg> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DoInBackground (p0));
				if (p0 != null)
					JNIEnv.CopyArray (p0, native_p0);
				return __ret;
			}
#pragma warning restore 0169

			static IntPtr id_doInBackground_arrayLjava_lang_Void_;

			/// <summary>
			/// Typed Void[] overload; it is virtual rather than override because AsyncTask declares
			/// only the Object[] form.
			/// </summary>
			[Register ("doInBackground", "([Ljava/lang/Void;)Ljava/lang/Void;", "GetDoInBackground_arrayLjava_lang_Void_Handler")]
			protected virtual unsafe global::Java.Lang.Void DoInBackground (params global::Java.Lang.Void[] p0)
			{
				if (id_doInBackground_arrayLjava_lang_Void_ == IntPtr.Zero)
					id_doInBackground_arrayLjava_lang_Void_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/Void;)Ljava/lang/Void;");
				IntPtr native_p0 = JNIEnv.NewArray (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// The returned reference is adopted with TransferLocalRef; exact type calls
					// virtually, a subclass non-virtually.
					if (((object) this).GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Void> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_doInBackground_arrayLjava_lang_Void_, __args), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Void> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Void;)Ljava/lang/Void;"), __args), JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static Delegate cb_onPostExecute_Ljava_lang_Void_;
#pragma warning disable 0169
			static Delegate GetOnPostExecute_Ljava_lang_Void_Handler ()
			{
				if (cb_onPostExecute_Ljava_lang_Void_ == null)
					cb_onPostExecute_Ljava_lang_Void_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPostExecute_Ljava_lang_Void_);
				return cb_onPostExecute_Ljava_lang_Void_;
			}

			/// <summary>
			/// Java's onPostExecute(Void) is forwarded here; the argument is wrapped without taking
			/// ownership of its reference.
			/// </summary>
			static void n_OnPostExecute_Ljava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Galmeria.Activities.InboxMessage.OpenInboxMsg __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Activities.InboxMessage.OpenInboxMsg> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Void p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Void> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnPostExecute (p0);
			}
#pragma warning restore 0169

			static IntPtr id_onPostExecute_Ljava_lang_Void_;

			[Register ("onPostExecute", "(Ljava/lang/Void;)V", "GetOnPostExecute_Ljava_lang_Void_Handler")]
			protected virtual unsafe void OnPostExecute (global::Java.Lang.Void p0)
			{
				if (id_onPostExecute_Ljava_lang_Void_ == IntPtr.Zero)
					id_onPostExecute_Ljava_lang_Void_ = JNIEnv.GetMethodID (class_ref, "onPostExecute", "(Ljava/lang/Void;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);
					// Exact type calls virtually; a subclass reaches OpenInboxMsg's Java
					// onPostExecute non-virtually.
					if (((object) this).GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPostExecute_Ljava_lang_Void_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPostExecute", "(Ljava/lang/Void;)V"), __args);
				} finally {
				}
			}
		}

	}
}
