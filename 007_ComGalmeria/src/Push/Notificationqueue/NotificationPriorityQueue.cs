/*
 * Wraps a Java notification queue object so managed code can call its queue methods through JNI,
 * and lets Java call back into managed subclasses that override them. Managed code gets the shared
 * Java instance through Instance. Each member looks up its Java method ID once, caches it in a
 * static field and invokes it on the object's Handle. For each overridable member, a Get…Handler
 * method named in its Register attribute builds a cached delegate around a static n_ entry point.
 * That entry point wraps the Java receiver and arguments and calls the virtual managed member,
 * while all members share the one class reference resolved through class_ref.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Util;
using Android.App;
using Java.Lang;

namespace Com.Galmeria.Push.Notificationqueue
{
	[Register ("com/galmeria/push/notificationqueue/NotificationPriorityQueue", DoNotGenerateAcw=true)]
	public partial class NotificationPriorityQueue: Java.Lang.Object
	{
		/// <summary>
		/// Holds the JNI class reference once FindClass has resolved it; class_ref passes it by
		/// ref, so reads after the first skip the lookup.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/push/notificationqueue/NotificationPriorityQueue", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and managed type this wrapper
		/// binds; every instance member compares GetType() with ThresholdType to choose between a
		/// virtual and a non-virtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (NotificationPriorityQueue); }
		}

		/// <summary>
		/// Cached static method ID for getInstance, zero until Instance is first read.
		/// </summary>
		static IntPtr id_getInstance;
		public static unsafe NotificationPriorityQueue Instance {
			[Register ("getInstance", "()Lcom/galmeria/push/notificationqueue/NotificationPriorityQueue;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/galmeria/push/notificationqueue/NotificationPriorityQueue;");
				try {
					// The local reference returned by getInstance is handed to the wrapper with
					// TransferLocalRef, so the wrapper owns it and this getter never deletes it.
					return global::Java.Lang.Object.GetObject<NotificationPriorityQueue> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Created lazily and at most once per field write; the Register attribute on
		/// IsNotificationQueueFull names GetIsNotificationQueueFullHandler, through which the
		/// runtime gets this delegate when a managed subclass overriding the property must be
		/// reachable from Java.
		/// </summary>
		static Delegate cb_isNotificationQueueFull;
#pragma warning disable 0169
		static Delegate GetIsNotificationQueueFullHandler ()
		{
			if (cb_isNotificationQueueFull == null)
				cb_isNotificationQueueFull = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsNotificationQueueFull);
			return cb_isNotificationQueueFull;
		}

		/// <summary>
		/// Java calls this when isNotificationQueueFull runs on an object whose class is a managed
		/// subclass; DoNotTransfer leaves the incoming reference owned by the JNI caller, and the
		/// virtual property is used so the override runs.
		/// </summary>
		static bool n_IsNotificationQueueFull (IntPtr jnienv, IntPtr native__this)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsNotificationQueueFull;
		}
#pragma warning restore 0169

		static IntPtr id_isNotificationQueueFull;
		/// <summary>
		/// Each read calls the Java isNotificationQueueFull on this object; only the method ID is
		/// cached, never the result.
		/// </summary>
		public virtual bool IsNotificationQueueFull {
			[Register ("isNotificationQueueFull", "()Z", "GetIsNotificationQueueFullHandler")]
			get {
				if (id_isNotificationQueueFull == IntPtr.Zero)
					id_isNotificationQueueFull = JNIEnv.GetMethodID (class_ref, "isNotificationQueueFull", "()Z");
				try {

					// When the object is exactly this type, a normal virtual call is enough. For a
					// managed subclass the Java object is the subclass's peer, whose
					// isNotificationQueueFull forwards back into the managed override, so a base
					// call made virtually would loop; the non-virtual call pins dispatch to this
					// class's Java method. That method ID is looked up again on every such call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isNotificationQueueFull);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isNotificationQueueFull", "()Z"));
				} finally {
				}
			}
		}

		static Delegate cb_getNotificationQueue;
#pragma warning disable 0169
		static Delegate GetGetNotificationQueueHandler ()
		{
			if (cb_getNotificationQueue == null)
				cb_getNotificationQueue = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetNotificationQueue);
			return cb_getNotificationQueue;
		}

		/// <summary>
		/// Java calls this when a managed subclass's peer needs getNotificationQueue answered by
		/// managed code.
		/// </summary>
		static IntPtr n_GetNotificationQueue (IntPtr jnienv, IntPtr native__this)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a new local reference to the queue, which the JNI caller
			// then owns.
			return JNIEnv.ToLocalJniHandle (__this.NotificationQueue);
		}
#pragma warning restore 0169

		static IntPtr id_getNotificationQueue;
		/// <summary>
		/// Each read wraps the PriorityQueue returned by getNotificationQueue and takes ownership
		/// of the returned local reference; items read from it come back as Java objects.
		/// </summary>
		public virtual unsafe global::Java.Util.PriorityQueue NotificationQueue {
			[Register ("getNotificationQueue", "()Ljava/util/PriorityQueue;", "GetGetNotificationQueueHandler")]
			get {
				if (id_getNotificationQueue == IntPtr.Zero)
					id_getNotificationQueue = JNIEnv.GetMethodID (class_ref, "getNotificationQueue", "()Ljava/util/PriorityQueue;");
				try {

					// Same virtual or non-virtual choice as in IsNotificationQueueFull.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<Java.Util.PriorityQueue> (JNIEnv.CallObjectMethod  (Handle, id_getNotificationQueue), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<Java.Util.PriorityQueue> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNotificationQueue", "()Ljava/util/PriorityQueue;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_addNotificationToQueue_Ljava_lang_Long_;
#pragma warning disable 0169
		static Delegate GetAddNotificationToQueue_Ljava_lang_Long_Handler ()
		{
			if (cb_addNotificationToQueue_Ljava_lang_Long_ == null)
				cb_addNotificationToQueue_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_AddNotificationToQueue_Ljava_lang_Long_);
			return cb_addNotificationToQueue_Ljava_lang_Long_;
		}

		/// <summary>
		/// Entry point Java uses for addNotificationToQueue on a managed subclass; the receiver and
		/// the key are both wrapped with DoNotTransfer because their references belong to the JNI
		/// caller.
		/// </summary>
		static bool n_AddNotificationToQueue_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Long p0 = global::Java.Lang.Object.GetObject<Java.Lang.Long> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.AddNotificationToQueue (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Takes the key as a boxed Java.Lang.Long, not a C# long, to match the Java signature; a
		/// managed caller passes for example new Java.Lang.Long(42), and the Java boolean comes
		/// back unchanged.
		/// </summary>
		[Register ("addNotificationToQueue", "(Ljava/lang/Long;)Z", "GetAddNotificationToQueue_Ljava_lang_Long_Handler")]
		public virtual unsafe bool AddNotificationToQueue (global::Java.Lang.Long p0)
		{
			if (id_addNotificationToQueue_Ljava_lang_Long_ == IntPtr.Zero)
				id_addNotificationToQueue_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "addNotificationToQueue", "(Ljava/lang/Long;)Z");
			try {
				// A one-slot JValue buffer on the stack carries p0's object handle for the JNI
				// call; it lives only for this call, so nothing needs freeing.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Same dispatch rule as IsNotificationQueueFull, with the argument buffer passed
				// through.
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_addNotificationToQueue_Ljava_lang_Long_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addNotificationToQueue", "(Ljava/lang/Long;)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Declared after the method, but as a static field it is already zero before any call, so
		/// the lazy lookup above still works.
		/// </summary>
		static IntPtr id_addNotificationToQueue_Ljava_lang_Long_;

		static Delegate cb_containsNotification_Ljava_lang_Long_;
#pragma warning disable 0169
		static Delegate GetContainsNotification_Ljava_lang_Long_Handler ()
		{
			if (cb_containsNotification_Ljava_lang_Long_ == null)
				cb_containsNotification_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ContainsNotification_Ljava_lang_Long_);
			return cb_containsNotification_Ljava_lang_Long_;
		}

		static bool n_ContainsNotification_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Long p0 = global::Java.Lang.Object.GetObject<Java.Lang.Long> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ContainsNotification (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_containsNotification_Ljava_lang_Long_;

		/// <summary>
		/// Same argument handling as AddNotificationToQueue: the key is a boxed Long, and the Java
		/// result is returned as is.
		/// </summary>
		[Register ("containsNotification", "(Ljava/lang/Long;)Z", "GetContainsNotification_Ljava_lang_Long_Handler")]
		public virtual unsafe bool ContainsNotification (global::Java.Lang.Long p0)
		{
			if (id_containsNotification_Ljava_lang_Long_ == IntPtr.Zero)
				id_containsNotification_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "containsNotification", "(Ljava/lang/Long;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_containsNotification_Ljava_lang_Long_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "containsNotification", "(Ljava/lang/Long;)Z"), __args);
			} finally {
			}
		}

		static Delegate cb_notificationQueueSize;
#pragma warning disable 0169
		static Delegate GetNotificationQueueSizeHandler ()
		{
			if (cb_notificationQueueSize == null)
				cb_notificationQueueSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_NotificationQueueSize);
			return cb_notificationQueueSize;
		}

		/// <summary>
		/// The managed result is already a JNI int, so it goes back to Java with no conversion.
		/// </summary>
		static int n_NotificationQueueSize (IntPtr jnienv, IntPtr native__this)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NotificationQueueSize ();
		}
#pragma warning restore 0169

		static IntPtr id_notificationQueueSize;
		/// <summary>
		/// Calls the Java notificationQueueSize with no arguments and returns its int result.
		/// </summary>
		[Register ("notificationQueueSize", "()I", "GetNotificationQueueSizeHandler")]
		public virtual unsafe int NotificationQueueSize ()
		{
			if (id_notificationQueueSize == IntPtr.Zero)
				id_notificationQueueSize = JNIEnv.GetMethodID (class_ref, "notificationQueueSize", "()I");
			try {

				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_notificationQueueSize);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "notificationQueueSize", "()I"));
			} finally {
			}
		}

		static Delegate cb_printQueue;
#pragma warning disable 0169
		static Delegate GetPrintQueueHandler ()
		{
			if (cb_printQueue == null)
				cb_printQueue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PrintQueue);
			return cb_printQueue;
		}

		/// <summary>
		/// This callback returns nothing, so its delegate type is an Action rather than a Func.
		/// </summary>
		static void n_PrintQueue (IntPtr jnienv, IntPtr native__this)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PrintQueue ();
		}
#pragma warning restore 0169

		static IntPtr id_printQueue;
		/// <summary>
		/// Invokes the Java printQueue for its side effects only; nothing returns to managed code.
		/// </summary>
		[Register ("printQueue", "()V", "GetPrintQueueHandler")]
		public virtual unsafe void PrintQueue ()
		{
			if (id_printQueue == IntPtr.Zero)
				id_printQueue = JNIEnv.GetMethodID (class_ref, "printQueue", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_printQueue);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "printQueue", "()V"));
			} finally {
			}
		}

		static Delegate cb_removeBottomOfQueue_Landroid_app_NotificationManager_;
#pragma warning disable 0169
		static Delegate GetRemoveBottomOfQueue_Landroid_app_NotificationManager_Handler ()
		{
			if (cb_removeBottomOfQueue_Landroid_app_NotificationManager_ == null)
				cb_removeBottomOfQueue_Landroid_app_NotificationManager_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_RemoveBottomOfQueue_Landroid_app_NotificationManager_);
			return cb_removeBottomOfQueue_Landroid_app_NotificationManager_;
		}

		static bool n_RemoveBottomOfQueue_Landroid_app_NotificationManager_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The NotificationManager argument is wrapped as the managed
			// Android.App.NotificationManager without taking ownership.
			global::Android.App.NotificationManager p0 = global::Java.Lang.Object.GetObject<Android.App.NotificationManager> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RemoveBottomOfQueue (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_removeBottomOfQueue_Landroid_app_NotificationManager_;

		/// <summary>
		/// Passes the given NotificationManager's handle to the Java method and returns its boolean
		/// result unchanged.
		/// </summary>
		[Register ("removeBottomOfQueue", "(Landroid/app/NotificationManager;)Z", "GetRemoveBottomOfQueue_Landroid_app_NotificationManager_Handler")]
		public virtual unsafe bool RemoveBottomOfQueue (global::Android.App.NotificationManager p0)
		{
			if (id_removeBottomOfQueue_Landroid_app_NotificationManager_ == IntPtr.Zero)
				id_removeBottomOfQueue_Landroid_app_NotificationManager_ = JNIEnv.GetMethodID (class_ref, "removeBottomOfQueue", "(Landroid/app/NotificationManager;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_removeBottomOfQueue_Landroid_app_NotificationManager_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeBottomOfQueue", "(Landroid/app/NotificationManager;)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Unlike the key-based handlers, this delegate takes a raw long as its last argument,
		/// because the Java method declares a primitive long (J) rather than a boxed Long.
		/// </summary>
		static Delegate cb_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J;
#pragma warning disable 0169
		static Delegate GetRemoveMessageFromNotificationManager_Landroid_app_NotificationManager_JHandler ()
		{
			if (cb_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J == null)
				cb_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, long, bool>) n_RemoveMessageFromNotificationManager_Landroid_app_NotificationManager_J);
			return cb_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J;
		}

		/// <summary>
		/// p1 arrives as a plain JNI long and is passed straight through; only the
		/// NotificationManager needs wrapping.
		/// </summary>
		static bool n_RemoveMessageFromNotificationManager_Landroid_app_NotificationManager_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.NotificationManager p0 = global::Java.Lang.Object.GetObject<Android.App.NotificationManager> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RemoveMessageFromNotificationManager (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J;

		/// <summary>
		/// The second parameter is a plain C# long, so a caller passes 42L directly.
		/// AddNotificationToQueue, ContainsNotification and RemoveNotificationFromQueue instead
		/// need a number boxed, as in new Java.Lang.Long(42).
		/// </summary>
		[Register ("removeMessageFromNotificationManager", "(Landroid/app/NotificationManager;J)Z", "GetRemoveMessageFromNotificationManager_Landroid_app_NotificationManager_JHandler")]
		public virtual unsafe bool RemoveMessageFromNotificationManager (global::Android.App.NotificationManager p0, long p1)
		{
			if (id_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J == IntPtr.Zero)
				id_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J = JNIEnv.GetMethodID (class_ref, "removeMessageFromNotificationManager", "(Landroid/app/NotificationManager;J)Z");
			try {
				// Two JValue slots hold the NotificationManager handle and then the long, in the
				// order the JNI signature (Landroid/app/NotificationManager;J)Z declares; the
				// slots must follow that order.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_removeMessageFromNotificationManager_Landroid_app_NotificationManager_J, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeMessageFromNotificationManager", "(Landroid/app/NotificationManager;J)Z"), __args);
			} finally {
			}
		}

		static Delegate cb_removeNotificationFromQueue_Ljava_lang_Long_;
#pragma warning disable 0169
		static Delegate GetRemoveNotificationFromQueue_Ljava_lang_Long_Handler ()
		{
			if (cb_removeNotificationFromQueue_Ljava_lang_Long_ == null)
				cb_removeNotificationFromQueue_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_RemoveNotificationFromQueue_Ljava_lang_Long_);
			return cb_removeNotificationFromQueue_Ljava_lang_Long_;
		}

		static bool n_RemoveNotificationFromQueue_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue __this = global::Java.Lang.Object.GetObject<Com.Galmeria.Push.Notificationqueue.NotificationPriorityQueue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Long p0 = global::Java.Lang.Object.GetObject<Java.Lang.Long> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RemoveNotificationFromQueue (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_removeNotificationFromQueue_Ljava_lang_Long_;

		/// <summary>
		/// The key is a boxed Long, as in AddNotificationToQueue; the Java boolean result is
		/// returned unchanged.
		/// </summary>
		[Register ("removeNotificationFromQueue", "(Ljava/lang/Long;)Z", "GetRemoveNotificationFromQueue_Ljava_lang_Long_Handler")]
		public virtual unsafe bool RemoveNotificationFromQueue (global::Java.Lang.Long p0)
		{
			if (id_removeNotificationFromQueue_Ljava_lang_Long_ == IntPtr.Zero)
				id_removeNotificationFromQueue_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "removeNotificationFromQueue", "(Ljava/lang/Long;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_removeNotificationFromQueue_Ljava_lang_Long_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeNotificationFromQueue", "(Ljava/lang/Long;)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object, as GetObject does in Instance;
		/// transfer says whether the wrapper takes over the reference.
		/// </summary>
		protected NotificationPriorityQueue (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
