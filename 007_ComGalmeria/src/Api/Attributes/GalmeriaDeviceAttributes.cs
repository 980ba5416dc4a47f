/*
 * Exposes a Java device-attributes class to .NET through JNI. Each property or method looks up its
 * Java method ID once and keeps it in a static field. It then invokes the Java method on the
 * wrapped object, or on the class itself for static members. Java strings come back as local
 * references, which are copied into .NET strings and then released. Instance members call Java
 * virtually when the runtime type is exactly this type, and nonvirtually otherwise, so a managed
 * subclass that overrides a getter does not call back into itself. Each overridable member is
 * paired with a lazily built delegate and a native callback, which is how Java reaches such
 * managed overrides.
 */
using Android.Runtime;
using Java.Lang;
using System;

namespace Com.Galmeria.Api.Attributes
{
    [Register("com/galmeria/api/attributes/GalmeriaDeviceAttributes", DoNotGenerateAcw = true)]
    public partial class GalmeriaDeviceAttributes : Java.Lang.Object
    {
        /// <summary>
        /// Global reference to the Java class. The first FindClass call made through class_ref
        /// fills it in, and later calls reuse it; it stays IntPtr.Zero until then.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Every method-ID lookup and every static call goes through here, so the Java class is
        /// resolved the first time any member is used.
        /// </summary>
        internal static IntPtr class_ref => JNIEnv.FindClass("com/galmeria/api/attributes/GalmeriaDeviceAttributes", ref java_class_handle);

        /// <summary>
        /// With ThresholdType, names the Java class whose own implementation the nonvirtual
        /// branches below call when the managed object is a subclass.
        /// </summary>
        protected override IntPtr ThresholdClass => class_ref;

        /// <summary>
        /// Each instance member compares this with GetType(). Equality means no managed subclass is
        /// involved, so ordinary virtual dispatch is correct.
        /// </summary>
        protected override Type ThresholdType => typeof (GalmeriaDeviceAttributes);

        /// <summary>
        /// Wraps a Java object that already exists; transfer says whether this wrapper takes over
        /// the given reference. Because the constructor is protected, callers get instances from
        /// Instance or through subclasses.
        /// </summary>
        protected GalmeriaDeviceAttributes (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {

        }

        /// <summary>
        /// Cached static method ID for the app ID getter; zero means it has not been looked up yet.
        /// </summary>
        private static IntPtr id_getGalmeriaAppID;
        public static string GalmeriaAppID {
            [Register ("getGalmeriaAppID", "()Ljava/lang/String;", "GetGetGalmeriaAppIDHandler")]
            get {
                // The lookup happens only once, because a JNI method ID stays valid while its
                // class is loaded.
                if (id_getGalmeriaAppID == IntPtr.Zero)
                    id_getGalmeriaAppID = JNIEnv.GetStaticMethodID (class_ref, "getGalmeriaAppID", "()Ljava/lang/String;");
                try {
                    // TransferLocalRef lets GetString release the local reference returned by Java
                    // after it has copied the characters into a .NET string.
                    return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getGalmeriaAppID), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Delegate for the getDeviceCountry callback. Holding it in a static field means it is
        /// built once and stays reachable for as long as Java may call it.
        /// </summary>
        private static Delegate cb_getDeviceCountry;
#pragma warning disable 0169
        /// <summary>
        /// Named as the connector in the Register attribute on DeviceCountry. The runtime calls it
        /// by that name when it registers a managed override with Java; no C# code calls it
        /// directly.
        /// </summary>
        static Delegate GetGetDeviceCountryHandler ()
        {
            // Built on first request. CreateDelegate wraps n_GetDeviceCountry so it can be handed
            // to Java as a native method.
            if (cb_getDeviceCountry == null)
                cb_getDeviceCountry = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceCountry);
            return cb_getDeviceCountry;
        }

        /// <summary>
        /// Runs when Java calls getDeviceCountry on an object whose managed type overrides it.
        /// jnienv is the JNI environment and native__this is the Java object.
        /// </summary>
        static IntPtr n_GetDeviceCountry (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer is used because native__this is owned by the calling JNI frame, so the
            // managed wrapper must not release it.
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Reads the managed property, which may be overridden, and returns a new local string
            // reference to Java.
            return JNIEnv.NewString (__this.DeviceCountry);
        }
#pragma warning restore 0169

        /// <summary>
        /// Instance method ID for getDeviceCountry, resolved against class_ref on first access.
        /// </summary>
        static IntPtr id_getDeviceCountry;
        public virtual  string DeviceCountry {
            [Register ("getDeviceCountry", "()Ljava/lang/String;", "GetGetDeviceCountryHandler")]
            get {
                if (id_getDeviceCountry == IntPtr.Zero)
                    id_getDeviceCountry = JNIEnv.GetMethodID (class_ref, "getDeviceCountry", "()Ljava/lang/String;");
                try {

                    // For a plain instance, GetType() equals this type and the virtual call runs
                    // the Java object's implementation. For a managed subclass, the nonvirtual
                    // call runs this class's Java body instead. A virtual call would dispatch to
                    // the override, and its base call would arrive here again.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceCountry), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceCountry", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Same callback pattern as DeviceCountry, here for getDeviceDensity.
        /// </summary>
        private static Delegate cb_getDeviceDensity;
#pragma warning disable 0169
        static Delegate GetGetDeviceDensityHandler ()
        {
            if (cb_getDeviceDensity == null)
                cb_getDeviceDensity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceDensity);
            return cb_getDeviceDensity;
        }

        static IntPtr n_GetDeviceDensity (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DeviceDensity);
        }
#pragma warning restore 0169

        /// <summary>
        /// Follows the DeviceCountry getter; only the Java method name and the cached ID differ.
        /// </summary>
        static IntPtr id_getDeviceDensity;
        public virtual  string DeviceDensity {
            [Register ("getDeviceDensity", "()Ljava/lang/String;", "GetGetDeviceDensityHandler")]
            get {
                if (id_getDeviceDensity == IntPtr.Zero)
                    id_getDeviceDensity = JNIEnv.GetMethodID (class_ref, "getDeviceDensity", "()Ljava/lang/String;");
                try {

                    // The nonvirtual branch looks up the method ID from ThresholdClass on every
                    // call rather than reusing id_getDeviceDensity.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceDensity), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceDensity", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getDeviceLocale, built once by GetGetDeviceLocaleHandler.
        /// </summary>
        private static Delegate cb_getDeviceLocale;
#pragma warning disable 0169
        static Delegate GetGetDeviceLocaleHandler ()
        {
            if (cb_getDeviceLocale == null)
                cb_getDeviceLocale = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceLocale);
            return cb_getDeviceLocale;
        }

        static IntPtr n_GetDeviceLocale (IntPtr jnienv, IntPtr native__this)
        {
            // Same peer lookup as the other callbacks; the Java reference stays owned by the
            // caller.
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DeviceLocale);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getDeviceLocale; zero until DeviceLocale is first read.
        /// </summary>
        static IntPtr id_getDeviceLocale;
        public virtual  string DeviceLocale {
            [Register ("getDeviceLocale", "()Ljava/lang/String;", "GetGetDeviceLocaleHandler")]
            get {
                if (id_getDeviceLocale == IntPtr.Zero)
                    id_getDeviceLocale = JNIEnv.GetMethodID (class_ref, "getDeviceLocale", "()Ljava/lang/String;");
                try {

                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceLocale), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceLocale", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getDeviceOsName, used only when a managed subclass overrides
        /// DeviceOsName.
        /// </summary>
        private static Delegate cb_getDeviceOsName;
#pragma warning disable 0169
        static Delegate GetGetDeviceOsNameHandler ()
        {
            if (cb_getDeviceOsName == null)
                cb_getDeviceOsName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceOsName);
            return cb_getDeviceOsName;
        }

        static IntPtr n_GetDeviceOsName (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DeviceOsName);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getDeviceOsName.
        /// </summary>
        static IntPtr id_getDeviceOsName;
        public virtual  string DeviceOsName {
            [Register ("getDeviceOsName", "()Ljava/lang/String;", "GetGetDeviceOsNameHandler")]
            get {
                if (id_getDeviceOsName == IntPtr.Zero)
                    id_getDeviceOsName = JNIEnv.GetMethodID (class_ref, "getDeviceOsName", "()Ljava/lang/String;");
                try {

                    // Virtual for exact instances and nonvirtual for subclasses, as in
                    // DeviceCountry.
                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceOsName), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceOsName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getDeviceOsNumber. Despite the name, the Java method returns a
        /// String, as its ()Ljava/lang/String; descriptor shows.
        /// </summary>
        private static Delegate cb_getDeviceOsNumber;
#pragma warning disable 0169
        static Delegate GetGetDeviceOsNumberHandler ()
        {
            if (cb_getDeviceOsNumber == null)
                cb_getDeviceOsNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceOsNumber);
            return cb_getDeviceOsNumber;
        }

        static IntPtr n_GetDeviceOsNumber (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DeviceOsNumber);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getDeviceOsNumber.
        /// </summary>
        static IntPtr id_getDeviceOsNumber;
        public virtual  string DeviceOsNumber {
            [Register ("getDeviceOsNumber", "()Ljava/lang/String;", "GetGetDeviceOsNumberHandler")]
            get {
                if (id_getDeviceOsNumber == IntPtr.Zero)
                    id_getDeviceOsNumber = JNIEnv.GetMethodID (class_ref, "getDeviceOsNumber", "()Ljava/lang/String;");
                try {

                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceOsNumber), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceOsNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getDevicePlatform.
        /// </summary>
        private static Delegate cb_getDevicePlatform;
#pragma warning disable 0169
        static Delegate GetGetDevicePlatformHandler ()
        {
            if (cb_getDevicePlatform == null)
                cb_getDevicePlatform = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDevicePlatform);
            return cb_getDevicePlatform;
        }

        static IntPtr n_GetDevicePlatform (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DevicePlatform);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getDevicePlatform.
        /// </summary>
        static IntPtr id_getDevicePlatform;
        public virtual  string DevicePlatform {
            [Register ("getDevicePlatform", "()Ljava/lang/String;", "GetGetDevicePlatformHandler")]
            get {
                if (id_getDevicePlatform == IntPtr.Zero)
                    id_getDevicePlatform = JNIEnv.GetMethodID (class_ref, "getDevicePlatform", "()Ljava/lang/String;");
                try {

                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDevicePlatform), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDevicePlatform", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getDeviceResolution. The value crosses JNI as a single String, not
        /// as separate width and height numbers.
        /// </summary>
        private static Delegate cb_getDeviceResolution;
#pragma warning disable 0169
        static Delegate GetGetDeviceResolutionHandler ()
        {
            if (cb_getDeviceResolution == null)
                cb_getDeviceResolution = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceResolution);
            return cb_getDeviceResolution;
        }

        static IntPtr n_GetDeviceResolution (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DeviceResolution);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getDeviceResolution.
        /// </summary>
        static IntPtr id_getDeviceResolution;
        public virtual  string DeviceResolution {
            [Register ("getDeviceResolution", "()Ljava/lang/String;", "GetGetDeviceResolutionHandler")]
            get {
                if (id_getDeviceResolution == IntPtr.Zero)
                    id_getDeviceResolution = JNIEnv.GetMethodID (class_ref, "getDeviceResolution", "()Ljava/lang/String;");
                try {

                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceResolution), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceResolution", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getDeviceSdkVersion, which is also string-typed on the Java side.
        /// </summary>
        private static Delegate cb_getDeviceSdkVersion;
#pragma warning disable 0169
        static Delegate GetGetDeviceSdkVersionHandler ()
        {
            if (cb_getDeviceSdkVersion == null)
                cb_getDeviceSdkVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceSdkVersion);
            return cb_getDeviceSdkVersion;
        }

        static IntPtr n_GetDeviceSdkVersion (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DeviceSdkVersion);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getDeviceSdkVersion.
        /// </summary>
        static IntPtr id_getDeviceSdkVersion;
        public virtual  string DeviceSdkVersion {
            [Register ("getDeviceSdkVersion", "()Ljava/lang/String;", "GetGetDeviceSdkVersionHandler")]
            get {
                if (id_getDeviceSdkVersion == IntPtr.Zero)
                    id_getDeviceSdkVersion = JNIEnv.GetMethodID (class_ref, "getDeviceSdkVersion", "()Ljava/lang/String;");
                try {

                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceSdkVersion), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceSdkVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for getHardwareType.
        /// </summary>
        private static Delegate cb_getHardwareType;
#pragma warning disable 0169
        static Delegate GetGetHardwareTypeHandler ()
        {
            if (cb_getHardwareType == null)
                cb_getHardwareType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHardwareType);
            return cb_getHardwareType;
        }

        static IntPtr n_GetHardwareType (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.HardwareType);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getHardwareType.
        /// </summary>
        static IntPtr id_getHardwareType;
        public virtual  string HardwareType {
            [Register ("getHardwareType", "()Ljava/lang/String;", "GetGetHardwareTypeHandler")]
            get {
                if (id_getHardwareType == IntPtr.Zero)
                    id_getHardwareType = JNIEnv.GetMethodID (class_ref, "getHardwareType", "()Ljava/lang/String;");
                try {

                    if (GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getHardwareType), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHardwareType", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Callback delegate for a float-returning Java method. Its Func&lt;IntPtr, IntPtr,
        /// float&gt; shape matches the ()F descriptor.
        /// </summary>
        private static Delegate cb_getInAppPayment;
#pragma warning disable 0169
        static Delegate GetGetInAppPaymentHandler ()
        {
            if (cb_getInAppPayment == null)
                cb_getInAppPayment = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetInAppPayment);
            return cb_getInAppPayment;
        }

        /// <summary>
        /// Returns the primitive float as is. Unlike the string callbacks, no reference is created.
        /// </summary>
        static float n_GetInAppPayment (IntPtr jnienv, IntPtr native__this)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.InAppPayment;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getInAppPayment, looked up with the ()F descriptor.
        /// </summary>
        static IntPtr id_getInAppPayment;
        public virtual  float InAppPayment {
            [Register ("getInAppPayment", "()F", "GetGetInAppPaymentHandler")]
            get {
                if (id_getInAppPayment == IntPtr.Zero)
                    id_getInAppPayment = JNIEnv.GetMethodID (class_ref, "getInAppPayment", "()F");
                try {

                    // CallFloatMethod yields a JNI float directly, so there is no local reference
                    // to release.
                    if (GetType () == ThresholdType)
                        return JNIEnv.CallFloatMethod  (Handle, id_getInAppPayment);
                    else
                        return JNIEnv.CallNonvirtualFloatMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInAppPayment", "()F"));
                } finally {
                }
            }
        }

        /// <summary>
        /// Static method ID for getInstance.
        /// </summary>
        static IntPtr id_getInstance;
        public static GalmeriaDeviceAttributes Instance {
            [Register ("getInstance", "()Lcom/galmeria/api/attributes/GalmeriaDeviceAttributes;", "GetGetInstanceHandler")]
            get {
                if (id_getInstance == IntPtr.Zero)
                    id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/galmeria/api/attributes/GalmeriaDeviceAttributes;");
                try {
                    // GetObject wraps the returned local reference in a managed object of this
                    // type, and TransferLocalRef hands ownership of that reference to the wrapper.
                    return GetObject<GalmeriaDeviceAttributes> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        static IntPtr id_getNumProductPurchased;
        /// <summary>
        /// Returns a boxed Java Integer, not a .NET int; IntValue() gives the number.
        /// </summary>
        public static Java.Lang.Integer NumProductPurchased {
            [Register ("getNumProductPurchased", "()Ljava/lang/Integer;", "GetGetNumProductPurchasedHandler")]
            get {
                if (id_getNumProductPurchased == IntPtr.Zero)
                    id_getNumProductPurchased = JNIEnv.GetStaticMethodID (class_ref, "getNumProductPurchased", "()Ljava/lang/Integer;");
                try {
                    return GetObject<Java.Lang.Integer> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getNumProductPurchased), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Delegate for increaseInAppPayment. Func&lt;IntPtr, IntPtr, float, bool&gt; mirrors the
        /// (F)Z descriptor: one float argument and a boolean result.
        /// </summary>
        private static Delegate cb_increaseInAppPayment_F;
#pragma warning disable 0169
        static Delegate GetIncreaseInAppPayment_FHandler ()
        {
            if (cb_increaseInAppPayment_F == null)
                cb_increaseInAppPayment_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, bool>) n_IncreaseInAppPayment_F);
            return cb_increaseInAppPayment_F;
        }

        /// <summary>
        /// Java's entry into a managed override of IncreaseInAppPayment. p0 arrives as a plain
        /// float, and the override's bool is returned as the JNI boolean.
        /// </summary>
        static bool n_IncreaseInAppPayment_F (IntPtr jnienv, IntPtr native__this, float p0)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IncreaseInAppPayment (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// The connector names GetIncreaseInAppPayment_FHandler, so a managed override is reached
        /// through n_IncreaseInAppPayment_F.
        /// </summary>
        [Register ("increaseInAppPayment", "(F)Z", "GetIncreaseInAppPayment_FHandler")]
        public virtual unsafe bool IncreaseInAppPayment (float p0)
        {
            // Uses id_increaseInAppPayment_F, which is declared after this method; a static
            // field's position in the class does not affect its use.
            if (id_increaseInAppPayment_F == IntPtr.Zero)
                id_increaseInAppPayment_F = JNIEnv.GetMethodID (class_ref, "increaseInAppPayment", "(F)Z");
            try {
                // One JValue slot holds the single float argument. The slot lives on this method's
                // stack, so it is rebuilt on every call.
                JValue* __args = stackalloc JValue [1];
                // For example, IncreaseInAppPayment(1.99f) stores 1.99f in slot 0, and Java
                // receives it as the float parameter.
                __args [0] = new JValue (p0);
                // Same virtual-or-nonvirtual choice as the getters. The casts make GetType and
                // Handle bind to the object and Java.Lang.Object members.
                if (((object) this).GetType () == ThresholdType)
                    return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_increaseInAppPayment_F, __args);
                else
                    return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "increaseInAppPayment", "(F)Z"), __args);
            } finally {
            }
        }

        /// <summary>
        /// Method ID for increaseInAppPayment; zero until the first call resolves it.
        /// </summary>
        static IntPtr id_increaseInAppPayment_F;

        /// <summary>
        /// Delegate for increaseNumProductPurchased, whose (I)Z descriptor takes an int and returns
        /// a boolean.
        /// </summary>
        private static Delegate cb_increaseNumProductPurchased_I;
#pragma warning disable 0169
        static Delegate GetIncreaseNumProductPurchased_IHandler ()
        {
            if (cb_increaseNumProductPurchased_I == null)
                cb_increaseNumProductPurchased_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_IncreaseNumProductPurchased_I);
            return cb_increaseNumProductPurchased_I;
        }

        /// <summary>
        /// Java's entry into a managed override of IncreaseNumProductPurchased; the int and bool
        /// cross JNI as primitives.
        /// </summary>
        static bool n_IncreaseNumProductPurchased_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            GalmeriaDeviceAttributes __this = GetObject<GalmeriaDeviceAttributes> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IncreaseNumProductPurchased (p0);
        }
#pragma warning restore 0169

        [Register ("increaseNumProductPurchased", "(I)Z", "GetIncreaseNumProductPurchased_IHandler")]
        public virtual unsafe bool IncreaseNumProductPurchased (int p0)
        {
            // Resolved once from class_ref, then reused by the virtual branch.
            if (id_increaseNumProductPurchased_I == IntPtr.Zero)
                id_increaseNumProductPurchased_I = JNIEnv.GetMethodID (class_ref, "increaseNumProductPurchased", "(I)Z");
            try {
                // Single stack slot for the int argument; it is rebuilt on each call.
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (p0);
                // A managed subclass gets the nonvirtual call here, so its override can call the
                // base method without recursing.
                if (((object) this).GetType () == ThresholdType)
                    return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_increaseNumProductPurchased_I, __args);
                else
                    return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "increaseNumProductPurchased", "(I)Z"), __args);
            } finally {
            }
        }

        /// <summary>
        /// Method ID for increaseNumProductPurchased; zero until the first call.
        /// </summary>
        static IntPtr id_increaseNumProductPurchased_I;
    }
}
