/*
 * Exposes a Java pull-to-refresh list widget and its nested Java types to managed code over JNI.
 * Each managed member looks up its Java method or field ID once, caches it in a static field, and
 * forwards the call to Java using the object's Handle. The static n_ methods run the other way:
 * they turn a Java call into a call on the managed wrapper, and each Get…Handler method builds
 * that callback delegate once. The Refresh event is carried by one listener implementor, held
 * through a weak reference and handed to Java by SetOnRefreshListener. Calls made on managed
 * subclasses go nonvirtually to the Java class, so overrides cannot loop back into themselves.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;
 
namespace Com.Galmeria.Widgets

{
	[global::Android.Runtime.Register ("com/galmeria/widgets/PullToRefreshListView", DoNotGenerateAcw=true)]
	public partial class PullToRefreshListView : global::Android.Widget.ListView {
		/// <summary>
		/// Hides the inherited cache so this type keeps its own Java class handle. FindClass fills
		/// it on the first read of class_ref.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Each read passes the cached handle by ref, so only the first read looks the class up.
		/// Later reads return the stored handle.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class that nonvirtual calls target when the managed runtime type is a subclass.
		/// Together with ThresholdType it lets each wrapper method choose between virtual and
		/// nonvirtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Every wrapper method compares this with GetType(). If they are equal, no managed
		/// subclass sits in between, so a plain virtual Java call is correct.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (PullToRefreshListView); }
		}

		/// <summary>
		/// Wraps an existing Java instance. The transfer value tells the base class whether this
		/// wrapper takes over the handle's reference or leaves it with the caller.
		/// </summary>
		protected PullToRefreshListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_ctor_Landroid_content_Context_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView']/method[@name='isRefreshing' and count(parameter)=0]"
		public virtual unsafe bool IsRefreshing {
			[Register ("isRefreshing", "()Z", "GetIsRefreshingHandler")]
			get {
				// A zero ID means the lookup has not happened yet. It then runs once and the
				// result is reused by every instance, because method IDs belong to the class
				// rather than to an object.
				if (id_isRefreshing == IntPtr.Zero)
					id_isRefreshing = JNIEnv.GetMethodID (class_ref, "isRefreshing", "()Z");
				try {

					// For a managed subclass, the Java peer overrides isRefreshing and routes it
					// back into the managed override, so a virtual call from here would land in
					// that override again. The nonvirtual call pins the Java implementation of
					// this class instead. For example, a subclass getter that returns
					// base.IsRefreshing takes the else branch and gets the Java value. That branch
					// looks up the ID on every call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isRefreshing);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isRefreshing", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// The Register attribute on IsRefreshing names this method. It returns the delegate Java
		/// uses to call into managed code, creating it on first use and reusing it afterwards.
		/// </summary>
		static Delegate GetIsRefreshingHandler ()
		{
			if (cb_isRefreshing == null)
				cb_isRefreshing = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsRefreshing);
			return cb_isRefreshing;
		}

		/// <summary>
		/// Runs when Java calls isRefreshing on a managed-backed instance. It finds the managed
		/// wrapper for native__this without taking over the reference, then reads the virtual
		/// property so that managed overrides take effect.
		/// </summary>
		static bool n_IsRefreshing (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsRefreshing;
		}

		/// <summary>
		/// The callback delegate, held in a static field so it stays reachable for as long as Java
		/// may call it.
		/// </summary>
		static Delegate cb_isRefreshing;

		/// <summary>
		/// JNI method ID for isRefreshing. It stays zero until the getter first runs.
		/// </summary>
		static IntPtr id_isRefreshing;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView']/method[@name='onRefreshComplete' and count(parameter)=0]"
		[Register ("onRefreshComplete", "()V", "GetOnRefreshCompleteHandler")]
		public virtual unsafe void OnRefreshComplete ()
		{
			if (id_onRefreshComplete == IntPtr.Zero)
				id_onRefreshComplete = JNIEnv.GetMethodID (class_ref, "onRefreshComplete", "()V");
			try {

				// Same dispatch rule as IsRefreshing: a virtual call for the exact type, and a
				// nonvirtual call against ThresholdClass when a managed subclass calls the base
				// method.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onRefreshComplete);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onRefreshComplete", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// The connector named in the Register attribute of OnRefreshComplete. It builds the
		/// Java-to-managed delegate on first request and caches it.
		/// </summary>
		static Delegate GetOnRefreshCompleteHandler ()
		{
			if (cb_onRefreshComplete == null)
				cb_onRefreshComplete = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnRefreshComplete);
			return cb_onRefreshComplete;
		}

		/// <summary>
		/// Runs when Java calls onRefreshComplete on a managed subclass instance, and forwards to
		/// the virtual managed method.
		/// </summary>
		static void n_OnRefreshComplete (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnRefreshComplete ();
		}

		static Delegate cb_onRefreshComplete;

		static IntPtr id_onRefreshComplete;

		/// <summary>
		/// Adding a handler reuses the implementor held in weak_implementor_SetOnRefreshListener if
		/// it is still alive. Otherwise it creates one through
		/// __CreateIOnRefreshListenerImplementor and registers it with SetOnRefreshListener. In
		/// both cases the handler is then appended to the implementor's Handler delegate.
		/// </summary>
		public event EventHandler Refresh {
			add { global::Java.Interop.EventHelper.AddEventHandler<global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListener, global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListenerImplementor>(ref weak_implementor_SetOnRefreshListener, __CreateIOnRefreshListenerImplementor, SetOnRefreshListener, (__h) => __h.Handler += value); }
			// Removing a handler subtracts it from the implementor. Once __IsEmpty reports no
			// handlers left, SetOnRefreshListener(null) clears the Java listener. A direct call to
			// SetOnRefreshListener with another listener does not update the weak reference used
			// here.
			remove { global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListener, global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListenerImplementor> (ref weak_implementor_SetOnRefreshListener, global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListenerImplementor.__IsEmpty, __v => SetOnRefreshListener (null), (__h) => __h.Handler -= value); }
		}

		/// <summary>
		/// The factory passed to EventHelper. It makes the list view the sender argument of every
		/// Refresh event raised through the new implementor.
		/// </summary>
		global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListenerImplementor __CreateIOnRefreshListenerImplementor ()
		{
			return new global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListenerImplementor (this);
		}

		/// <summary>
		/// Connector for setLastUpdatedDateFormat. The cached delegate lets Java reach
		/// n_SetLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_.
		/// </summary>
		static Delegate GetSetLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_Handler ()
		{
			if (cb_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_ == null)
				cb_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_);
			return cb_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_;
		}

		/// <summary>
		/// Java-to-managed path. Both the list view and the SimpleDateFormat argument are wrapped
		/// without taking ownership, because those references belong to the Java caller for the
		/// duration of the call.
		/// </summary>
		static void n_SetLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Text.SimpleDateFormat p0 = global::Java.Lang.Object.GetObject<global::Java.Text.SimpleDateFormat> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetLastUpdatedDateFormat (p0);
		}

		[Register ("setLastUpdatedDateFormat", "(Ljava/text/SimpleDateFormat;)V", "GetSetLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_Handler")]
		public virtual unsafe void SetLastUpdatedDateFormat (global::Java.Text.SimpleDateFormat p0)
		{
			if (id_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_ == IntPtr.Zero)
				id_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_ = JNIEnv.GetMethodID (class_ref, "setLastUpdatedDateFormat", "(Ljava/text/SimpleDateFormat;)V");
			try {
				// A single JNI argument slot on the stack. JValue(p0) carries the date format's
				// Java handle.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Same exact-type test as IsRefreshing. The object cast makes the check use the
				// runtime type of this wrapper.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLastUpdatedDateFormat", "(Ljava/text/SimpleDateFormat;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate built by the connector above and kept alive here.
		/// </summary>
		static Delegate cb_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_;

		/// <summary>
		/// Cached method ID for setLastUpdatedDateFormat. Zero means it has not been looked up yet.
		/// </summary>
		static IntPtr id_setLastUpdatedDateFormat_Ljava_text_SimpleDateFormat_;

		/// <summary>
		/// Connector for setLockScrollWhileRefreshing. The delegate is cached after the first
		/// request.
		/// </summary>
		static Delegate GetSetLockScrollWhileRefreshing_ZHandler ()
		{
			if (cb_setLockScrollWhileRefreshing_Z == null)
				cb_setLockScrollWhileRefreshing_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetLockScrollWhileRefreshing_Z);
			return cb_setLockScrollWhileRefreshing_Z;
		}

		/// <summary>
		/// The Java boolean arrives as a managed bool and is passed unchanged to the virtual
		/// setter, so subclass overrides see it.
		/// </summary>
		static void n_SetLockScrollWhileRefreshing_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetLockScrollWhileRefreshing (p0);
		}

		[Register ("setLockScrollWhileRefreshing", "(Z)V", "GetSetLockScrollWhileRefreshing_ZHandler")]
		public virtual unsafe void SetLockScrollWhileRefreshing (bool p0)
		{
			if (id_setLockScrollWhileRefreshing_Z == IntPtr.Zero)
				id_setLockScrollWhileRefreshing_Z = JNIEnv.GetMethodID (class_ref, "setLockScrollWhileRefreshing", "(Z)V");
			try {
				// The bool fills the one JValue slot that the (Z)V signature expects.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setLockScrollWhileRefreshing_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLockScrollWhileRefreshing", "(Z)V"), __args);
			} finally {
			}
		}

		static Delegate cb_setLockScrollWhileRefreshing_Z;

		static IntPtr id_setLockScrollWhileRefreshing_Z;

		/// <summary>
		/// Connector for setOnRefreshListener. It builds and caches the delegate once.
		/// </summary>
		static Delegate GetSetOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_Handler ()
		{
			if (cb_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_ == null)
				cb_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_);
			return cb_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_;
		}

		/// <summary>
		/// Java-to-managed path for setOnRefreshListener. The listener handle is wrapped as
		/// IOnRefreshListener without taking ownership, and the result is passed to the virtual
		/// managed setter.
		/// </summary>
		static void n_SetOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListener p0 = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnRefreshListener (p0);
		}

		/// <summary>
		/// Passes the listener's handle to Java. The Refresh event uses this method both to install
		/// its implementor and to clear it with null.
		/// </summary>
		[Register ("setOnRefreshListener", "(Lcom/galmeria/widgets/PullToRefreshListView$OnRefreshListener;)V", "GetSetOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_Handler")]
		public virtual unsafe void SetOnRefreshListener (global::Com.Galmeria.Widgets.PullToRefreshListView.IOnRefreshListener p0)
		{
			if (id_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_ == IntPtr.Zero)
				id_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_ = JNIEnv.GetMethodID (class_ref, "setOnRefreshListener", "(Lcom/galmeria/widgets/PullToRefreshListView$OnRefreshListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// JValue(p0) carries the listener's Java handle as the single argument.
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOnRefreshListener", "(Lcom/galmeria/widgets/PullToRefreshListView$OnRefreshListener;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_;

		static IntPtr id_setOnRefreshListener_Lcom_galmeria_widgets_PullToRefreshListView_OnRefreshListener_;
		/// <summary>
		/// Weak reference to the implementor created for the Refresh event. The add and remove
		/// paths share it, so all handlers go through one Java listener while that listener is
		/// alive. Because it is weak, this field alone does not keep the implementor alive.
		/// </summary>
		WeakReference weak_implementor_SetOnRefreshListener;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView']/method[@name='setRefreshing' and count(parameter)=0]"
		[Register ("setRefreshing", "()V", "GetSetRefreshingHandler")]
		public virtual unsafe void SetRefreshing ()
		{
			if (id_setRefreshing == IntPtr.Zero)
				id_setRefreshing = JNIEnv.GetMethodID (class_ref, "setRefreshing", "()V");
			try {

				// A virtual call for the exact type, and a nonvirtual call against ThresholdClass
				// for managed subclasses, as in OnRefreshComplete.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setRefreshing);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setRefreshing", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for setRefreshing. It creates the delegate once and reuses it.
		/// </summary>
		static Delegate GetSetRefreshingHandler ()
		{
			if (cb_setRefreshing == null)
				cb_setRefreshing = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetRefreshing);
			return cb_setRefreshing;
		}

		/// <summary>
		/// Runs when Java calls setRefreshing on a managed-backed instance, and forwards to the
		/// virtual managed method.
		/// </summary>
		static void n_SetRefreshing (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetRefreshing ();
		}

		static Delegate cb_setRefreshing;

		static IntPtr id_setRefreshing;

		/// <summary>
		/// Connector for setShowLastUpdatedText. It creates the delegate once and reuses it.
		/// </summary>
		static Delegate GetSetShowLastUpdatedText_ZHandler ()
		{
			if (cb_setShowLastUpdatedText_Z == null)
				cb_setShowLastUpdatedText_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetShowLastUpdatedText_Z);
			return cb_setShowLastUpdatedText_Z;
		}

		/// <summary>
		/// Passes the Java boolean straight to the virtual managed setter.
		/// </summary>
		static void n_SetShowLastUpdatedText_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetShowLastUpdatedText (p0);
		}

		[Register ("setShowLastUpdatedText", "(Z)V", "GetSetShowLastUpdatedText_ZHandler")]
		public virtual unsafe void SetShowLastUpdatedText (bool p0)
		{
			if (id_setShowLastUpdatedText_Z == IntPtr.Zero)
				id_setShowLastUpdatedText_Z = JNIEnv.GetMethodID (class_ref, "setShowLastUpdatedText", "(Z)V");
			try {
				// One slot holds the bool for the (Z)V signature.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setShowLastUpdatedText_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setShowLastUpdatedText", "(Z)V"), __args);
			} finally {
			}
		}

		static Delegate cb_setShowLastUpdatedText_Z;

		static IntPtr id_setShowLastUpdatedText_Z;

		/// <summary>
		/// Connector for setTextPullToRefresh. It creates the delegate once and reuses it.
		/// </summary>
		static Delegate GetSetTextPullToRefresh_Ljava_lang_String_Handler ()
		{
			if (cb_setTextPullToRefresh_Ljava_lang_String_ == null)
				cb_setTextPullToRefresh_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTextPullToRefresh_Ljava_lang_String_);
			return cb_setTextPullToRefresh_Ljava_lang_String_;
		}

		/// <summary>
		/// The Java string argument is converted to a managed string without releasing the caller's
		/// reference, then handed to the virtual setter.
		/// </summary>
		static void n_SetTextPullToRefresh_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTextPullToRefresh (p0);
		}

		[Register ("setTextPullToRefresh", "(Ljava/lang/String;)V", "GetSetTextPullToRefresh_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTextPullToRefresh (string p0)
		{
			if (id_setTextPullToRefresh_Ljava_lang_String_ == IntPtr.Zero)
				id_setTextPullToRefresh_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setTextPullToRefresh", "(Ljava/lang/String;)V");
			// Creates a local Java string reference for the argument. It is released in the
			// finally block, so it is not left behind even if the call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setTextPullToRefresh_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTextPullToRefresh", "(Ljava/lang/String;)V"), __args);
			} finally {
				// JNI local references occupy a limited per-thread table, so each call frees its
				// string once Java has used it.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setTextPullToRefresh_Ljava_lang_String_;

		static IntPtr id_setTextPullToRefresh_Ljava_lang_String_;

		/// <summary>
		/// Connector for setTextRefreshing. It creates the delegate once and reuses it.
		/// </summary>
		static Delegate GetSetTextRefreshing_Ljava_lang_String_Handler ()
		{
			if (cb_setTextRefreshing_Ljava_lang_String_ == null)
				cb_setTextRefreshing_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTextRefreshing_Ljava_lang_String_);
			return cb_setTextRefreshing_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string to a managed one without taking ownership, then calls the
		/// virtual setter.
		/// </summary>
		static void n_SetTextRefreshing_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTextRefreshing (p0);
		}

		[Register ("setTextRefreshing", "(Ljava/lang/String;)V", "GetSetTextRefreshing_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTextRefreshing (string p0)
		{
			if (id_setTextRefreshing_Ljava_lang_String_ == IntPtr.Zero)
				id_setTextRefreshing_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setTextRefreshing", "(Ljava/lang/String;)V");
			// Same string lifetime as SetTextPullToRefresh: the reference is created here, used
			// for one call and deleted in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setTextRefreshing_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTextRefreshing", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setTextRefreshing_Ljava_lang_String_;

		static IntPtr id_setTextRefreshing_Ljava_lang_String_;

		/// <summary>
		/// Connector for setTextReleaseToRefresh. It creates the delegate once and reuses it.
		/// </summary>
		static Delegate GetSetTextReleaseToRefresh_Ljava_lang_String_Handler ()
		{
			if (cb_setTextReleaseToRefresh_Ljava_lang_String_ == null)
				cb_setTextReleaseToRefresh_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTextReleaseToRefresh_Ljava_lang_String_);
			return cb_setTextReleaseToRefresh_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string to a managed one without taking ownership, then calls the
		/// virtual setter.
		/// </summary>
		static void n_SetTextReleaseToRefresh_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Widgets.PullToRefreshListView __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTextReleaseToRefresh (p0);
		}

		[Register ("setTextReleaseToRefresh", "(Ljava/lang/String;)V", "GetSetTextReleaseToRefresh_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTextReleaseToRefresh (string p0)
		{
			if (id_setTextReleaseToRefresh_Ljava_lang_String_ == IntPtr.Zero)
				id_setTextReleaseToRefresh_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setTextReleaseToRefresh", "(Ljava/lang/String;)V");
			// The local string reference created here is freed in the finally block below whether
			// or not the Java call succeeds.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setTextReleaseToRefresh_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTextReleaseToRefresh", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setTextReleaseToRefresh_Ljava_lang_String_;
		static IntPtr id_setTextReleaseToRefresh_Ljava_lang_String_;
		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.State']"
		[Register ("com/galmeria/widgets/PullToRefreshListView$State", DoNotGenerateAcw=true)]
		public sealed class State : global::Java.Lang.Enum {
			/// <summary>
			/// State's own cached class handle, hiding the one inherited from Java.Lang.Enum.
			/// </summary>
			internal static new IntPtr java_class_handle;
			/// <summary>
			/// Looks up the nested enum class once and returns the cached handle on later reads.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView$State", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (State); }
			}

			/// <summary>
			/// Internal, so instances come only from wrapping Java enum constants, as the static
			/// properties below do.
			/// </summary>
			internal State (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.State']/field[@name='PULL_TO_REFRESH']"
			[Register ("PULL_TO_REFRESH")]
			public static global::Com.Galmeria.Widgets.PullToRefreshListView.State PullToRefresh {
				// Reads the Java static field on every call and wraps the result. TransferLocalRef
				// hands the fresh local reference to the wrapper, so the getter does not free it
				// itself. Only the field ID lookup is cached.
				get {
					if (PULL_TO_REFRESH_jfieldId == IntPtr.Zero)
						PULL_TO_REFRESH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "PULL_TO_REFRESH", "Lcom/galmeria/widgets/PullToRefreshListView$State;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, PULL_TO_REFRESH_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.State> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Cached static field ID for PULL_TO_REFRESH. Zero until the first read.
			/// </summary>
			static IntPtr PULL_TO_REFRESH_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.State']/field[@name='REFRESHING']"
			[Register ("REFRESHING")]
			public static global::Com.Galmeria.Widgets.PullToRefreshListView.State Refreshing {
				// Same pattern as PullToRefresh: the field ID is looked up once, then the field is
				// read and wrapped, with the wrapper taking over the local reference.
				get {
					if (REFRESHING_jfieldId == IntPtr.Zero)
						REFRESHING_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "REFRESHING", "Lcom/galmeria/widgets/PullToRefreshListView$State;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, REFRESHING_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.State> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr REFRESHING_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.State']/field[@name='RELEASE_TO_REFRESH']"
			[Register ("RELEASE_TO_REFRESH")]
			public static global::Com.Galmeria.Widgets.PullToRefreshListView.State ReleaseToRefresh {
				// Same pattern again for RELEASE_TO_REFRESH, with its own cached field ID.
				get {
					if (RELEASE_TO_REFRESH_jfieldId == IntPtr.Zero)
						RELEASE_TO_REFRESH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RELEASE_TO_REFRESH", "Lcom/galmeria/widgets/PullToRefreshListView$State;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, RELEASE_TO_REFRESH_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.State> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr RELEASE_TO_REFRESH_jfieldId;
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.HeaderAnimationListener']"
		[Register ("com/galmeria/widgets/PullToRefreshListView$HeaderAnimationListener", DoNotGenerateAcw=true)]
		public partial class HeaderAnimationListener : global::Java.Lang.Object, global::Android.Views.Animations.Animation.IAnimationListener {
			/// <summary>
			/// Class handle cache for the nested animation listener, separate from the outer
			/// class's cache.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView$HeaderAnimationListener", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (HeaderAnimationListener); }
			}

			/// <summary>
			/// Wraps an existing Java listener instance. Ownership of the handle follows the
			/// transfer value.
			/// </summary>
			protected HeaderAnimationListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_ctor_Lcom_galmeria_widgets_PullToRefreshListView_I;

			/// <summary>
			/// Connector for onAnimationEnd. It creates the delegate once and reuses it.
			/// </summary>
			static Delegate GetOnAnimationEnd_Landroid_view_animation_Animation_Handler ()
			{
				if (cb_onAnimationEnd_Landroid_view_animation_Animation_ == null)
					cb_onAnimationEnd_Landroid_view_animation_Animation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAnimationEnd_Landroid_view_animation_Animation_);
				return cb_onAnimationEnd_Landroid_view_animation_Animation_;
			}

			/// <summary>
			/// Called by Java when an animation reports its end to this listener. It wraps the
			/// Animation without ownership and calls the virtual managed method so subclass
			/// overrides run.
			/// </summary>
			static void n_OnAnimationEnd_Landroid_view_animation_Animation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Galmeria.Widgets.PullToRefreshListView.HeaderAnimationListener __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.HeaderAnimationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.Animations.Animation p0 = global::Java.Lang.Object.GetObject<global::Android.Views.Animations.Animation> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnAnimationEnd (p0);
			}

			[Register ("onAnimationEnd", "(Landroid/view/animation/Animation;)V", "GetOnAnimationEnd_Landroid_view_animation_Animation_Handler")]
			public virtual unsafe void OnAnimationEnd (global::Android.Views.Animations.Animation p0)
			{
				if (id_onAnimationEnd_Landroid_view_animation_Animation_ == IntPtr.Zero)
					id_onAnimationEnd_Landroid_view_animation_Animation_ = JNIEnv.GetMethodID (class_ref, "onAnimationEnd", "(Landroid/view/animation/Animation;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);
					// A managed subclass calling base.OnAnimationEnd takes the nonvirtual branch
					// and reaches the Java implementation rather than its own override.
					if (((object) this).GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAnimationEnd_Landroid_view_animation_Animation_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAnimationEnd", "(Landroid/view/animation/Animation;)V"), __args);
				} finally {
				}
			}

			static Delegate cb_onAnimationEnd_Landroid_view_animation_Animation_;

			static IntPtr id_onAnimationEnd_Landroid_view_animation_Animation_;

			/// <summary>
			/// Connector for onAnimationRepeat. It creates the delegate once and reuses it.
			/// </summary>
			static Delegate GetOnAnimationRepeat_Landroid_view_animation_Animation_Handler ()
			{
				if (cb_onAnimationRepeat_Landroid_view_animation_Animation_ == null)
					cb_onAnimationRepeat_Landroid_view_animation_Animation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAnimationRepeat_Landroid_view_animation_Animation_);
				return cb_onAnimationRepeat_Landroid_view_animation_Animation_;
			}

			/// <summary>
			/// Forwards Java's repeat callback to the virtual managed method, with the Animation
			/// wrapped without ownership.
			/// </summary>
			static void n_OnAnimationRepeat_Landroid_view_animation_Animation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Galmeria.Widgets.PullToRefreshListView.HeaderAnimationListener __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.HeaderAnimationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.Animations.Animation p0 = global::Java.Lang.Object.GetObject<global::Android.Views.Animations.Animation> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnAnimationRepeat (p0);
			}

			[Register ("onAnimationRepeat", "(Landroid/view/animation/Animation;)V", "GetOnAnimationRepeat_Landroid_view_animation_Animation_Handler")]
			public virtual unsafe void OnAnimationRepeat (global::Android.Views.Animations.Animation p0)
			{
				if (id_onAnimationRepeat_Landroid_view_animation_Animation_ == IntPtr.Zero)
					id_onAnimationRepeat_Landroid_view_animation_Animation_ = JNIEnv.GetMethodID (class_ref, "onAnimationRepeat", "(Landroid/view/animation/Animation;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);
					// Same virtual-or-nonvirtual choice as OnAnimationEnd.
					if (((object) this).GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAnimationRepeat_Landroid_view_animation_Animation_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAnimationRepeat", "(Landroid/view/animation/Animation;)V"), __args);
				} finally {
				}
			}

			static Delegate cb_onAnimationRepeat_Landroid_view_animation_Animation_;

			static IntPtr id_onAnimationRepeat_Landroid_view_animation_Animation_;

			/// <summary>
			/// Connector for onAnimationStart. It creates the delegate once and reuses it.
			/// </summary>
			static Delegate GetOnAnimationStart_Landroid_view_animation_Animation_Handler ()
			{
				if (cb_onAnimationStart_Landroid_view_animation_Animation_ == null)
					cb_onAnimationStart_Landroid_view_animation_Animation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAnimationStart_Landroid_view_animation_Animation_);
				return cb_onAnimationStart_Landroid_view_animation_Animation_;
			}

			/// <summary>
			/// Forwards Java's start callback to the virtual managed method, with the Animation
			/// wrapped without ownership.
			/// </summary>
			static void n_OnAnimationStart_Landroid_view_animation_Animation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Galmeria.Widgets.PullToRefreshListView.HeaderAnimationListener __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.HeaderAnimationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.Animations.Animation p0 = global::Java.Lang.Object.GetObject<global::Android.Views.Animations.Animation> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnAnimationStart (p0);
			}

			[Register ("onAnimationStart", "(Landroid/view/animation/Animation;)V", "GetOnAnimationStart_Landroid_view_animation_Animation_Handler")]
			public virtual unsafe void OnAnimationStart (global::Android.Views.Animations.Animation p0)
			{
				if (id_onAnimationStart_Landroid_view_animation_Animation_ == IntPtr.Zero)
					id_onAnimationStart_Landroid_view_animation_Animation_ = JNIEnv.GetMethodID (class_ref, "onAnimationStart", "(Landroid/view/animation/Animation;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);
					// Same virtual-or-nonvirtual choice as OnAnimationEnd.
					if (((object) this).GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAnimationStart_Landroid_view_animation_Animation_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAnimationStart", "(Landroid/view/animation/Animation;)V"), __args);
				} finally {
				}
			}

			static Delegate cb_onAnimationStart_Landroid_view_animation_Animation_;

			static IntPtr id_onAnimationStart_Landroid_view_animation_Animation_;
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.PTROnGlobalLayoutListener']"
		[Register ("com/galmeria/widgets/PullToRefreshListView$PTROnGlobalLayoutListener", DoNotGenerateAcw=true)]
		public class PTROnGlobalLayoutListener : global::Java.Lang.Object, global::Android.Views.ViewTreeObserver.IOnGlobalLayoutListener {
			internal new static IntPtr java_class_handle;
			/// <summary>
			/// Looks up the nested global-layout listener class once and returns the cached handle
			/// afterwards.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView$PTROnGlobalLayoutListener", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (PTROnGlobalLayoutListener); }
			}

			protected PTROnGlobalLayoutListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.PTROnGlobalLayoutListener']/method[@name='onGlobalLayout' and count(parameter)=0]"
			[Register ("onGlobalLayout", "()V", "GetOnGlobalLayoutHandler")]
			public virtual unsafe void OnGlobalLayout ()
			{
				if (id_onGlobalLayout == IntPtr.Zero)
					id_onGlobalLayout = JNIEnv.GetMethodID (class_ref, "onGlobalLayout", "()V");
				try {

					// A virtual call for the exact type, and a nonvirtual call to the Java
					// onGlobalLayout when reached through a managed subclass.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_onGlobalLayout);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onGlobalLayout", "()V"));
				} finally {
				}
			}

			/// <summary>
			/// Connector for onGlobalLayout. It creates the delegate once and reuses it.
			/// </summary>
			static Delegate GetOnGlobalLayoutHandler ()
			{
				if (cb_onGlobalLayout == null)
					cb_onGlobalLayout = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnGlobalLayout);
				return cb_onGlobalLayout;
			}

			/// <summary>
			/// Entry point when the view tree reports a layout pass to a managed-backed listener.
			/// It forwards to the virtual OnGlobalLayout.
			/// </summary>
			static void n_OnGlobalLayout (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Galmeria.Widgets.PullToRefreshListView.PTROnGlobalLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.PTROnGlobalLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnGlobalLayout ();
			}

			static Delegate cb_onGlobalLayout;

			static IntPtr id_onGlobalLayout;
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.PTROnItemClickListener']"
		[Register ("com/galmeria/widgets/PullToRefreshListView$PTROnItemClickListener", DoNotGenerateAcw=true)]
		public partial class PTROnItemClickListener : global::Java.Lang.Object, global::Android.Widget.AdapterView.IOnItemClickListener {
			internal new static IntPtr java_class_handle;
			/// <summary>
			/// Looks up the nested item-click listener class once and returns the cached handle
			/// afterwards.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView$PTROnItemClickListener", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (PTROnItemClickListener); }
			}

			protected PTROnItemClickListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Connector for onItemClick. It creates the delegate once and reuses it.
			/// </summary>
			static Delegate GetOnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler ()
			{
				if (cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == null)
					cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, long>) n_OnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ);
				return cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
			}

			/// <summary>
			/// Four arguments arrive from Java. The two object handles are wrapped without
			/// ownership, while the int position and long id come through as plain values.
			/// </summary>
			static void n_OnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, long p3)
			{
				global::Com.Galmeria.Widgets.PullToRefreshListView.PTROnItemClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.PTROnItemClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Widget.AdapterView p0 = global::Java.Lang.Object.GetObject<global::Android.Widget.AdapterView> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.View p1 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnItemClick (p0, p1, p2, p3);
			}

			[Register ("onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V", "GetOnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler")]
			public virtual unsafe void OnItemClick (global::Android.Widget.AdapterView p0, global::Android.Views.View p1, int p2, long p3)
			{
				if (id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == IntPtr.Zero)
					id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNIEnv.GetMethodID (class_ref, "onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V");
				try {
					// Four JValue slots that match (AdapterView, View, int, long) in signature
					// order. The order must follow the JNI signature string.
					JValue* __args = stackalloc JValue [4];
					__args [0] = new JValue (p0);
					__args [1] = new JValue (p1);
					__args [2] = new JValue (p2);
					__args [3] = new JValue (p3);
					if (((object) this).GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V"), __args);
				} finally {
				}
			}

			static Delegate cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;

			static IntPtr id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria.widgets']/class[@name='PullToRefreshListView.PTROnItemLongClickListener']"
		[Register ("com/galmeria/widgets/PullToRefreshListView$PTROnItemLongClickListener", DoNotGenerateAcw=true)]
		public partial class PTROnItemLongClickListener : global::Java.Lang.Object, global::Android.Widget.AdapterView.IOnItemLongClickListener {
			internal new static IntPtr java_class_handle;
			/// <summary>
			/// Looks up the nested long-click listener class once and returns the cached handle
			/// afterwards.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView$PTROnItemLongClickListener", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (PTROnItemLongClickListener); }
			}

			protected PTROnItemLongClickListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Connector for onItemLongClick. The Func type carries the bool result back to Java.
			/// </summary>
			static Delegate GetOnItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler ()
			{
				if (cb_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == null)
					cb_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int, long, bool>) n_OnItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ);
				return cb_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
			}

			/// <summary>
			/// Returns the managed result to Java. Under Android's listener contract, true marks
			/// the long click as consumed.
			/// </summary>
			static bool n_OnItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, long p3)
			{
				global::Com.Galmeria.Widgets.PullToRefreshListView.PTROnItemLongClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Widgets.PullToRefreshListView.PTROnItemLongClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Widget.AdapterView p0 = global::Java.Lang.Object.GetObject<global::Android.Widget.AdapterView> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.View p1 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p1, JniHandleOwnership.DoNotTransfer);
				bool __ret =  __this.OnItemLongClick (p0, p1, p2, p3);
				return __ret;
			}

			[Register ("onItemLongClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)Z", "GetOnItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler")]
			public virtual unsafe bool OnItemLongClick (global::Android.Widget.AdapterView p0, global::Android.Views.View p1, int p2, long p3)
			{
				if (id_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == IntPtr.Zero)
					id_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNIEnv.GetMethodID (class_ref, "onItemLongClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)Z");
				try {
					// Same four-slot layout as OnItemClick, in signature order.
					JValue* __args = stackalloc JValue [4];
					__args [0] = new JValue (p0);
					__args [1] = new JValue (p1);
					__args [2] = new JValue (p2);
					__args [3] = new JValue (p3);
					// Both dispatch branches return Java's boolean unchanged.
					if (((object) this).GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ, __args);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onItemLongClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)Z"), __args);
				} finally {
				}
			}

			static Delegate cb_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;

			static IntPtr id_onItemLongClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.widgets']/interface[@name='PullToRefreshListView.OnRefreshListener']"
		[Register ("com/galmeria/widgets/PullToRefreshListView$OnRefreshListener", "", "Com.Galmeria.Widgets.PullToRefreshListView/IOnRefreshListenerInvoker")]
		public interface IOnRefreshListener : global::Android.Runtime.IJavaObject {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.widgets']/interface[@name='PullToRefreshListView.OnRefreshListener']/method[@name='onRefresh' and count(parameter)=0]"
			[Register ("onRefresh", "()V", "GetOnRefreshHandler:Com.Galmeria.Widgets.PullToRefreshListView/IOnRefreshListenerInvoker, Galmeria.v2.7.1")]
			void OnRefresh ();

		}

		/// <summary>
		/// Wraps Java objects that implement OnRefreshListener but have no managed peer, so managed
		/// code can call OnRefresh on them.
		/// </summary>
		[Register ("com/galmeria/widgets/PullToRefreshListView$OnRefreshListener", DoNotGenerateAcw=true)]
		internal class IOnRefreshListenerInvoker : global::Java.Lang.Object, IOnRefreshListener {
			/// <summary>
			/// The interface class, looked up once when the type initializes. Validate checks every
			/// incoming handle against it.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/galmeria/widgets/PullToRefreshListView$OnRefreshListener");

			/// <summary>
			/// Per-instance global reference to the wrapped object's concrete class. It serves both
			/// for dispatch and for the method ID lookup.
			/// </summary>
			IntPtr class_ref;

			public static IOnRefreshListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IOnRefreshListener> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor, so a handle of the wrong type throws
			/// InvalidCastException, naming both classes, before any wrapper exists.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.galmeria.widgets.PullToRefreshListView.OnRefreshListener"));
				return handle;
			}

			/// <summary>
			/// Frees the class global reference and zeroes the field, so a second Dispose finds
			/// zero and skips the delete.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Gets the object's class as a local reference, promotes it to a global one that lives
			/// as long as this invoker, then frees the local reference.
			/// </summary>
			public IOnRefreshListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IOnRefreshListenerInvoker); }
			}

			/// <summary>
			/// Per-instance rather than static, because it is looked up on this instance's own
			/// class.
			/// </summary>
			IntPtr id_onRefresh;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.widgets']/interface[@name='PullToRefreshListView.OnRefreshListener']/method[@name='onRefresh' and count(parameter)=0]"
			public unsafe void OnRefresh ()
			{
				// Always a virtual call. This wrapper is internal and sealed in practice by its
				// use, so it needs no nonvirtual branch.
				if (id_onRefresh == IntPtr.Zero)
					id_onRefresh = JNIEnv.GetMethodID (class_ref, "onRefresh", "()V");
				JNIEnv.CallVoidMethod (Handle, id_onRefresh);
			}
			#pragma warning restore 0169
			static Delegate cb_onRefresh;

			#pragma warning disable 0169
			/// <summary>
			/// Connector named in the interface's Register attribute. It is used when a managed
			/// class implementing IOnRefreshListener is called from Java.
			/// </summary>
			static Delegate GetOnRefreshHandler ()
			{
				if (cb_onRefresh == null)
					cb_onRefresh = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>)n_OnRefresh);
				return cb_onRefresh;
			}

			/// <summary>
			/// When Java calls onRefresh on a managed implementation, the call lands here and is
			/// forwarded to that implementation's OnRefresh.
			/// </summary>
			static void n_OnRefresh (IntPtr jnienv, IntPtr native__this)
			{
				IOnRefreshListener __this = global::Java.Lang.Object.GetObject<IOnRefreshListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnRefresh ();
			}
		}

		/// <summary>
		/// Managed implementor behind the Refresh event. Its Java peer class is the one named in
		/// Register, so Java's onRefresh reaches OnRefresh below.
		/// </summary>
		[Register ("mono/com/galmeria/widgets/PullToRefreshListView_OnRefreshListenerImplementor")]
		internal sealed class IOnRefreshListenerImplementor : global::Java.Lang.Object, IOnRefreshListener {
			/// <summary>
			/// The sender passed to each handler. When created through
			/// __CreateIOnRefreshListenerImplementor, it is the list view.
			/// </summary>
			object sender;

			/// <summary>
			/// Creating the Java peer takes two steps. StartCreateInstance yields the handle given
			/// to the base constructor, and FinishCreateInstance completes the ()V construction
			/// once the managed object exists.
			/// </summary>
			public IOnRefreshListenerImplementor (object sender) :
				base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/galmeria/widgets/PullToRefreshListView_OnRefreshListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Multicast delegate holding all Refresh handlers. The event's add and remove change
			/// it, and null means there are none.
			/// </summary>
			public global::System.EventHandler Handler;

			public void OnRefresh ()
			{
				// Copies the delegate first, so a handler removed on another thread between the
				// check and the call cannot cause a null invocation. With no handlers, the Java
				// callback does nothing.
				var __h = Handler;
				if (__h != null)
					__h (sender, new global::System.EventArgs ());
			}
			#pragma warning restore 0169
			/// <summary>
			/// Used by the event's remove path. It returns true once the last handler is gone,
			/// which leads to clearing the Java listener.
			/// </summary>
			internal static bool __IsEmpty (IOnRefreshListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
	}
}
