/*
 * Binds a Java class of the same registered name so managed code can create it, read and write its
 * big-picture notification fields (content title, picture, large icon and summary text), and ask
 * it for a NotificationCompat.BigPictureStyle. Each member looks up its JNI method ID once, keeps
 * it in a static field, and then calls through JNI. When the object's runtime type is a managed
 * subclass, the call is made non-virtually on the bound class so the Java implementation runs.
 * Calls also flow the other way: the static n_* callbacks are reached through the Get*Handler
 * factories named in the Register attributes, and they forward into the managed virtual members.
 */
using Android.Runtime;
using System;
using Android.Graphics;
using Android.Support.V4.App;
using Java.Lang;

namespace Com.Galmeria.Push.Notificationbuilder
{
    [Register("com/galmeria/push/notificationbuilder/BigPictureStyleNotificationBuilder", DoNotGenerateAcw = true)]
    public partial class BigPictureStyleNotificationBuilder : Java.Lang.Object
    {
        /// <summary>
        /// Cached class reference that JNIEnv.FindClass fills through class_ref; it stays zero
        /// until the class is first looked up.
        /// </summary>
        internal static IntPtr java_class_handle;
        /// <summary>
        /// Method ID of the Java no-argument constructor, resolved the first time that constructor
        /// creates an exact instance of this class.
        /// </summary>
        static IntPtr id_ctor;
        static IntPtr id_ctor_Landroid_graphics_Bitmap_Landroid_graphics_Bitmap_Ljava_lang_CharSequence_Ljava_lang_CharSequence_;
        static IntPtr id_ctor_Landroid_graphics_Bitmap_Landroid_graphics_Bitmap_Ljava_lang_CharSequence_Ljava_lang_CharSequence_I;
        /// <summary>
        /// The cb_* fields hold callback delegates that the matching Get*Handler builds once and
        /// returns on every later request.
        /// </summary>
        static Delegate cb_getBigContentTitle;
        static Delegate cb_setBigContentTitle_Ljava_lang_CharSequence_;
        /// <summary>
        /// The id_* fields hold method IDs resolved on first use against class_ref; a value of
        /// IntPtr.Zero means the lookup has not happened yet.
        /// </summary>
        static IntPtr id_getBigContentTitle;
        static IntPtr id_setBigContentTitle_Ljava_lang_CharSequence_;
        static Delegate cb_getBigLargeIcon;
        static Delegate cb_setBigLargeIcon_Landroid_graphics_Bitmap_;
        static IntPtr id_getBigLargeIcon;
        static IntPtr id_setBigLargeIcon_Landroid_graphics_Bitmap_;
        static Delegate cb_getBigPicture;
        static Delegate cb_setBigPicture_Landroid_graphics_Bitmap_;
        static IntPtr id_getBigPicture;
        static IntPtr id_setBigPicture_Landroid_graphics_Bitmap_;
        static Delegate cb_getSummaryText;
        static Delegate cb_setSummaryText_Ljava_lang_CharSequence_;
        static IntPtr id_getSummaryText;
        static IntPtr id_setSummaryText_Ljava_lang_CharSequence_;
        static Delegate cb_createBigPictureStyle;
        static IntPtr id_createBigPictureStyle;

        /// <summary>
        /// Wraps an existing Java object; transfer states whether this wrapper takes over the given
        /// JNI reference or only borrows it.
        /// </summary>
        protected BigPictureStyleNotificationBuilder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a new Java instance; the base call starts with no handle so this body decides
        /// how the Java object is made.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public BigPictureStyleNotificationBuilder() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle already exists, for example when the runtime builds this wrapper for a Java
            // object it already holds, so no second Java object is created.
            if (Handle != IntPtr.Zero)
                return;

            // For a managed subclass the Java object is created from the subclass's own Java type,
            // so that Java calls to overridden members can reach the managed overrides.
            if (GetType() != typeof(BigPictureStyleNotificationBuilder))
            {
                // StartCreateInstance and FinishCreateInstance are called as a pair: the handle is
                // set between them so the managed wrapper is bound before construction completes.
                SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
                return;
            }

            // For the exact class, the constructor ID is resolved once and the bound Java class is
            // instantiated; TransferLocalRef hands the new local reference to this wrapper to
            // manage.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor, new JValue[0]), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, new JValue[0]);
        }

        /// <summary>
        /// Resolves the Java class by name; passing java_class_handle by ref lets FindClass store
        /// the result and reuse it on later calls.
        /// </summary>
        internal static IntPtr class_ref
        {
            get
            {
                return JNIEnv.FindClass("com/galmeria/push/notificationbuilder/BigPictureStyleNotificationBuilder", ref java_class_handle);
            }
        }

        /// <summary>
        /// Each member compares GetType() against ThresholdType to choose between a virtual call
        /// and a non-virtual call on ThresholdClass.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(BigPictureStyleNotificationBuilder); }
        }

        /// <summary>
        /// Asks the Java object to build a BigPictureStyle and wraps the returned reference as a
        /// managed NotificationCompat.BigPictureStyle.
        /// </summary>
        [Register("createBigPictureStyle", "()Landroid/support/v4/app/NotificationCompat$BigPictureStyle;", "GetCreateBigPictureStyleHandler")]
        public virtual NotificationCompat.BigPictureStyle CreateBigPictureStyle()
        {
            if (id_createBigPictureStyle == IntPtr.Zero)
                id_createBigPictureStyle = JNIEnv.GetMethodID(class_ref, "createBigPictureStyle", "()Landroid/support/v4/app/NotificationCompat$BigPictureStyle;");

            // An exact instance makes an ordinary virtual call. A subclass instead calls the bound
            // class's method non-virtually, so a base call from an override runs the Java code and
            // does not come back through n_CreateBigPictureStyle into the override. That second
            // path looks up the method ID on every call.
            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<NotificationCompat.BigPictureStyle>(JNIEnv.CallObjectMethod(Handle, id_createBigPictureStyle), JniHandleOwnership.TransferLocalRef);
            return Java.Lang.Object.GetObject<NotificationCompat.BigPictureStyle>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "createBigPictureStyle", "()Landroid/support/v4/app/NotificationCompat$BigPictureStyle;")), JniHandleOwnership.TransferLocalRef);
        }
        // properties
        public virtual ICharSequence BigContentTitleFormatted
        {
            // Returns the Java CharSequence as an ICharSequence wrapper; TransferLocalRef lets the
            // wrapper own and release the returned local reference.
            [Register("getBigContentTitle", "()Ljava/lang/CharSequence;", "GetGetBigContentTitleHandler")]
            get
            {
                if (id_getBigContentTitle == IntPtr.Zero)
                    id_getBigContentTitle = JNIEnv.GetMethodID(class_ref, "getBigContentTitle", "()Ljava/lang/CharSequence;");

                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<ICharSequence> (JNIEnv.CallObjectMethod (Handle, id_getBigContentTitle), JniHandleOwnership.TransferLocalRef);
                else
                    return Java.Lang.Object.GetObject<ICharSequence> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBigContentTitle", "()Ljava/lang/CharSequence;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register("setBigContentTitle", "(Ljava/lang/CharSequence;)V", "GetSetBigContentTitle_Ljava_lang_CharSequence_Handler")]
            set
            {
                if (id_setBigContentTitle_Ljava_lang_CharSequence_ == IntPtr.Zero)
                    id_setBigContentTitle_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID(class_ref, "setBigContentTitle", "(Ljava/lang/CharSequence;)V");
                // The managed value is turned into a local JNI reference for the call, and the
                // finally block deletes it whether or not the Java call throws, so local
                // references do not pile up across repeated sets.
                IntPtr native_value = CharSequence.ToLocalJniHandle(value);
                try {
                    if (GetType() == ThresholdType)
                        JNIEnv.CallVoidMethod(Handle, id_setBigContentTitle_Ljava_lang_CharSequence_, new JValue(native_value));
                    else
                        JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setBigContentTitle", "(Ljava/lang/CharSequence;)V"), new JValue(native_value));
                } finally {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Bitmap properties pass and return the managed Bitmap wrapper directly, so unlike the
        /// CharSequence setters no temporary local reference is created or freed here.
        /// </summary>
        public virtual Bitmap BigPicture
        {
            [Register("getBigPicture", "()Landroid/graphics/Bitmap;", "GetGetBigPictureHandler")]
            get
            {
                if (id_getBigPicture == IntPtr.Zero)
                    id_getBigPicture = JNIEnv.GetMethodID(class_ref, "getBigPicture", "()Landroid/graphics/Bitmap;");

                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<Bitmap>(JNIEnv.CallObjectMethod(Handle, id_getBigPicture), JniHandleOwnership.TransferLocalRef);
                else
                    return Java.Lang.Object.GetObject<Bitmap>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getBigPicture", "()Landroid/graphics/Bitmap;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register("setBigPicture", "(Landroid/graphics/Bitmap;)V", "GetSetBigPicture_Landroid_graphics_Bitmap_Handler")]
            set
            {
                if (id_setBigPicture_Landroid_graphics_Bitmap_ == IntPtr.Zero)
                    id_setBigPicture_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID(class_ref, "setBigPicture", "(Landroid/graphics/Bitmap;)V");
                // Same dispatch rule as the other members: a virtual call for the exact type, and
                // a non-virtual call on the bound class for subclasses.
                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_setBigPicture_Landroid_graphics_Bitmap_, new JValue(value));
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setBigPicture", "(Landroid/graphics/Bitmap;)V"), new JValue(value));
            }
        }

        /// <summary>
        /// Follows the same pattern as BigPicture, using the Java getBigLargeIcon and
        /// setBigLargeIcon methods.
        /// </summary>
        public virtual Bitmap BigLargeIcon
        {
            [Register("getBigLargeIcon", "()Landroid/graphics/Bitmap;", "GetGetBigLargeIconHandler")]
            get
            {
                if (id_getBigLargeIcon == IntPtr.Zero)
                    id_getBigLargeIcon = JNIEnv.GetMethodID(class_ref, "getBigLargeIcon", "()Landroid/graphics/Bitmap;");

                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<Bitmap>(JNIEnv.CallObjectMethod(Handle, id_getBigLargeIcon), JniHandleOwnership.TransferLocalRef);
                else
                    return Java.Lang.Object.GetObject<Bitmap>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getBigLargeIcon", "()Landroid/graphics/Bitmap;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register("setBigLargeIcon", "(Landroid/graphics/Bitmap;)V", "GetSetBigLargeIcon_Landroid_graphics_Bitmap_Handler")]
            set
            {
                if (id_setBigLargeIcon_Landroid_graphics_Bitmap_ == IntPtr.Zero)
                    id_setBigLargeIcon_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID(class_ref, "setBigLargeIcon", "(Landroid/graphics/Bitmap;)V");
                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_setBigLargeIcon_Landroid_graphics_Bitmap_, new JValue(value));
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setBigLargeIcon", "(Landroid/graphics/Bitmap;)V"), new JValue(value));
            }
        }

        /// <summary>
        /// Follows the same pattern as BigContentTitleFormatted: a cached method ID, the dispatch
        /// choice on ThresholdType, and a temporary local reference released in the setter's
        /// finally block.
        /// </summary>
        public virtual ICharSequence SummaryTextFormatted
        {
            [Register("getSummaryText", "()Ljava/lang/CharSequence;", "GetGetSummaryTextHandler")]
            get
            {
                if (id_getSummaryText == IntPtr.Zero)
                    id_getSummaryText = JNIEnv.GetMethodID(class_ref, "getSummaryText", "()Ljava/lang/CharSequence;");

                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<ICharSequence> (JNIEnv.CallObjectMethod (Handle, id_getSummaryText), JniHandleOwnership.TransferLocalRef);
                else
                    return Java.Lang.Object.GetObject<ICharSequence> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSummaryText", "()Ljava/lang/CharSequence;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register("setSummaryText", "(Ljava/lang/CharSequence;)V", "GetSetSummaryText_Ljava_lang_CharSequence_Handler")]
            set
            {
                if (id_setSummaryText_Ljava_lang_CharSequence_ == IntPtr.Zero)
                    id_setSummaryText_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID(class_ref, "setSummaryText", "(Ljava/lang/CharSequence;)V");
                IntPtr native_value = CharSequence.ToLocalJniHandle(value);
                try {
                    if (GetType() == ThresholdType)
                        JNIEnv.CallVoidMethod(Handle, id_setSummaryText_Ljava_lang_CharSequence_, new JValue(native_value));
                    else
                        JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setSummaryText", "(Ljava/lang/CharSequence;)V"), new JValue(native_value));
                } finally {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // helpers
        public string BigContentTitle
        {
            // Reads BigContentTitleFormatted twice, so a non-null title costs two JNI round trips.
            // A null Java value gives null, and any other value gives its ToString().
            get
            {
                return BigContentTitleFormatted == null ? null : BigContentTitleFormatted.ToString();
            }

            // A null string is passed through as null. Otherwise it is wrapped in a
            // Java.Lang.String for the call, and that wrapper is disposed as soon as the
            // assignment returns.
            set
            {
                var val = value == null ? null : new Java.Lang.String (value);
                BigContentTitleFormatted = val;
                val?.Dispose ();
            }
        }
			
        /// <summary>
        /// String view over SummaryTextFormatted, with the same null handling and two reads as
        /// BigContentTitle.
        /// </summary>
        public string SummaryText
        {
            get
            {
                return SummaryTextFormatted == null ? null : SummaryTextFormatted.ToString ();
            }

            set
            {
                // Same conversion as the BigContentTitle setter: null stays null, and any
                // temporary Java string is disposed after the assignment.
                var val = value == null ? null : new Java.Lang.String (value);
                SummaryTextFormatted = val;
                val?.Dispose ();
            }
        }

        // native methods
        static Delegate GetCreateBigPictureStyleHandler()
        {
            // Built only on the first request. JNINativeWrapper.CreateDelegate wraps
            // n_CreateBigPictureStyle so that Java can invoke it across the JNI boundary.
            if (cb_createBigPictureStyle == null)
            {
                cb_createBigPictureStyle = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_CreateBigPictureStyle);
            }
            return cb_createBigPictureStyle;
        }

        /// <summary>
        /// Entry point used when Java calls createBigPictureStyle on an object bound to a managed
        /// instance. It looks up that instance with DoNotTransfer because the reference belongs to
        /// the caller, then calls the virtual method so any override runs.
        /// </summary>
        static IntPtr n_CreateBigPictureStyle(IntPtr jnienv, IntPtr native__this)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The managed result is converted to a fresh local reference, which is the form a JNI
            // native method returns to Java.
            return JNIEnv.ToLocalJniHandle(__this.CreateBigPictureStyle());
        }

        static Delegate GetGetBigContentTitleHandler()
        {
            if (cb_getBigContentTitle == null)
            {
                cb_getBigContentTitle = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetBigContentTitle);
            }
            return cb_getBigContentTitle;
        }

        /// <summary>
        /// Getter callback: it calls the managed virtual property and converts the ICharSequence
        /// result into a local reference for Java.
        /// </summary>
        static IntPtr n_GetBigContentTitle(IntPtr jnienv, IntPtr native__this)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return CharSequence.ToLocalJniHandle(__this.BigContentTitleFormatted);
        }

        static Delegate GetSetBigContentTitle_Ljava_lang_CharSequence_Handler()
        {
            if (cb_setBigContentTitle_Ljava_lang_CharSequence_ == null)
            {
                cb_setBigContentTitle_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetBigContentTitle_Ljava_lang_CharSequence_);
            }
            return cb_setBigContentTitle_Ljava_lang_CharSequence_;
        }

        /// <summary>
        /// Setter callback: both the receiver and the argument are borrowed references, so both are
        /// looked up with DoNotTransfer before the managed setter is called.
        /// </summary>
        static void n_SetBigContentTitle_Ljava_lang_CharSequence_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            ICharSequence p0 = Java.Lang.Object.GetObject<ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.BigContentTitleFormatted = p0;
        }

        static Delegate GetGetBigPictureHandler()
        {
            if (cb_getBigPicture == null)
            {
                cb_getBigPicture = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetBigPicture);
            }
            return cb_getBigPicture;
        }

        /// <summary>
        /// Returns the managed BigPicture value to Java as a new local reference.
        /// </summary>
        static IntPtr n_GetBigPicture(IntPtr jnienv, IntPtr native__this)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.BigPicture);
        }

        static Delegate GetSetBigPicture_Landroid_graphics_Bitmap_Handler()
        {
            if (cb_setBigPicture_Landroid_graphics_Bitmap_ == null)
            {
                cb_setBigPicture_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetBigPicture_Landroid_graphics_Bitmap_);
            }
            return cb_setBigPicture_Landroid_graphics_Bitmap_;
        }

        /// <summary>
        /// Wraps the incoming Bitmap reference without taking ownership and assigns it through the
        /// virtual BigPicture setter.
        /// </summary>
        static void n_SetBigPicture_Landroid_graphics_Bitmap_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Bitmap p0 = Java.Lang.Object.GetObject<Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.BigPicture = p0;
        }

        static Delegate GetGetBigLargeIconHandler()
        {
            if (cb_getBigLargeIcon == null)
            {
                cb_getBigLargeIcon = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetBigLargeIcon);
            }
            return cb_getBigLargeIcon;
        }

        /// <summary>
        /// Returns the managed BigLargeIcon value to Java as a new local reference.
        /// </summary>
        static IntPtr n_GetBigLargeIcon(IntPtr jnienv, IntPtr native__this)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.BigLargeIcon);
        }

        static Delegate GetSetBigLargeIcon_Landroid_graphics_Bitmap_Handler()
        {
            if (cb_setBigLargeIcon_Landroid_graphics_Bitmap_ == null)
            {
                cb_setBigLargeIcon_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetBigLargeIcon_Landroid_graphics_Bitmap_);
            }
            return cb_setBigLargeIcon_Landroid_graphics_Bitmap_;
        }

        /// <summary>
        /// Wraps the incoming Bitmap without taking ownership and routes it through the virtual
        /// BigLargeIcon setter.
        /// </summary>
        static void n_SetBigLargeIcon_Landroid_graphics_Bitmap_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Bitmap p0 = Java.Lang.Object.GetObject<Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.BigLargeIcon = p0;
        }

        static Delegate GetGetSummaryTextHandler()
        {
            if (cb_getSummaryText == null)
            {
                cb_getSummaryText = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetSummaryText);
            }
            return cb_getSummaryText;
        }

        /// <summary>
        /// Returns the managed SummaryTextFormatted value to Java as a local CharSequence
        /// reference.
        /// </summary>
        static IntPtr n_GetSummaryText(IntPtr jnienv, IntPtr native__this)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return CharSequence.ToLocalJniHandle(__this.SummaryTextFormatted);
        }

        static Delegate GetSetSummaryText_Ljava_lang_CharSequence_Handler()
        {
            if (cb_setSummaryText_Ljava_lang_CharSequence_ == null)
            {
                cb_setSummaryText_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetSummaryText_Ljava_lang_CharSequence_);
            }
            return cb_setSummaryText_Ljava_lang_CharSequence_;
        }

        /// <summary>
        /// Wraps the borrowed CharSequence argument and assigns it through the virtual
        /// SummaryTextFormatted setter.
        /// </summary>
        static void n_SetSummaryText_Ljava_lang_CharSequence_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BigPictureStyleNotificationBuilder __this = Java.Lang.Object.GetObject<BigPictureStyleNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            ICharSequence p0 = Java.Lang.Object.GetObject<ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SummaryTextFormatted = p0;
        }
    }
}
