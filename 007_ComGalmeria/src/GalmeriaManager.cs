/*
 * Exposes the static members of a Java manager class to C# through JNI: the constants mirror Java
 * string fields, property getters and static methods call Java static methods, and a few
 * properties read or write Java static fields directly. Every static call and field access starts
 * at class_ref, which resolves the Java class once and then reuses the stored handle. Each member
 * also caches its own method or field ID in a static IntPtr on first use, so only the first call
 * to a member pays for that lookup. Results come back as .NET objects that take over the local
 * reference, and string arguments become local Java strings that are deleted in finally blocks.
 * The six boolean flag properties at the top depend on two members further down: they read through
 * the SharedPreferences getter and write through SetConfiguration.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Com.Galmeria {
	/// <summary>
	/// Binds the Java class com/galmeria/GalmeriaManager. Every member reaches the same Java static
	/// state, so values set here are the ones the Java side sees and the reverse. DoNotGenerateAcw
	/// tells the build not to create another Java class for this type, because the Java class
	/// already exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/galmeria/GalmeriaManager", DoNotGenerateAcw=true)]
	public class GalmeriaManager : global::Java.Lang.Object {
		/// <summary>
		/// Each Register attribute names the Java static field this constant mirrors. The string is
		/// copied here as a C# const, so reading it makes no JNI call and callers get it at compile
		/// time. Changing a value here does not change the Java field, and callers built against an
		/// older value keep that value until they are rebuilt.
		/// </summary>
		[global::Android.Runtime.Register ("INBOX_STATUS")]
		public const string InboxStatus = (string) "GALMERIA_INBOX_STATUS";
		[global::Android.Runtime.Register ("INBOX_UPDATED")]
		public const string InboxUpdated = (string) "GALMERIA_INBOX_UPDATE";
		[global::Android.Runtime.Register ("REGISTERED_ON_GALMERIA")]
		public const string RegisteredOnGalmeria = (string) "REGISTERED_ON_GALMERIA";
		/// <summary>
		/// As with the constants above, C# reads only the copy in this file, while Java code reads
		/// the field named in the Register attribute, so the two must be kept equal by hand.
		/// </summary>
		[global::Android.Runtime.Register ("SHARED_PREFS_APP_VERSION_KEY")]
		public const string SharedPrefsAppVersionKey = (string) "registration_values_apv";
		[global::Android.Runtime.Register ("SHARED_PREFS_SDK_VERSION_KEY")]
		public const string SharedPrefsSdkVersionKey = (string) "registration_values_apcv";
		[global::Android.Runtime.Register ("VERSION")]
		public const string Version = (string) "2.7.1";

		/// <summary>
		/// Holds the global reference to the Java class. It starts as IntPtr.Zero and is filled by
		/// JNIEnv.FindClass through its ref parameter when class_ref is first read, so every later
		/// lookup reuses it.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Cached JNI ID of the no-argument Java constructor. It stays zero until the first
		/// construction of this exact type and is used only on that path.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Wraps an existing Java object instead of creating one. transfer tells the base class
		/// whether to take over and later release the given reference or to leave it with the
		/// caller.
		/// </summary>
		protected GalmeriaManager (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates the Java object in two steps. StartCreateInstance allocates it and hands back a
		/// reference for SetHandle, and FinishCreateInstance then runs the Java constructor, so the
		/// managed peer is already bound if that constructor calls back into it.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe GalmeriaManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle set before this body runs means a Java object already exists and is bound,
			// so the method returns rather than create a second one for the same managed object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs its own Java peer class, so the instance is built from
				// the runtime type and that type's ()V constructor. The cached id_ctor belongs to
				// this base Java class and would create the wrong Java type.
				if (GetType () != typeof (GalmeriaManager)) {
					// TransferLocalRef makes SetHandle take ownership of the new local reference
					// and keep its own lasting reference in its place, so no local reference is
					// left behind.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V", new JValue[0]),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V", new JValue[0]);
					return;
				}

				// The constructor ID is looked up once and reused. JNI IDs stay valid while the
				// class is loaded, so two threads that race here store the same value.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// For the exact type, the Java class from class_ref is used with the cached
				// constructor ID, through the same allocate-then-construct pair as the subclass
				// path.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Reads the stored flag from the preferences returned by the SharedPreferences property,
		/// and answers true when the key has never been stored. Writes go through the Java
		/// SetConfiguration call instead, so a value set here shows up on read only if that call
		/// stores it under the same key in the same preferences.
		/// </summary>
		public static bool PushEnabled {
			get {
				// Each read makes a fresh JNI call to getSharedPreferences. If that call returns
				// null, GetObject yields null and this line throws NullReferenceException.
				return SharedPreferences.GetBoolean("pushEnabled", true);
			}
			set {
				// The cast boxes the bool into a Java object so it fits the Object parameter of
				// SetConfiguration; that method turns the key into a Java string and frees it
				// after the call.
				SetConfiguration("pushEnabled", (Java.Lang.Object) value);
			}
		}

		/// <summary>
		/// Uses the key "push", which is separate from "pushEnabled" above, so this property and
		/// PushEnabled store two independent flags. Setting one leaves the other as it was, and
		/// both read as true until stored.
		/// </summary>
		public static bool PushEnabled_V3 {
			get {
				return SharedPreferences.GetBoolean("push", true);
			}
			set {
				SetConfiguration("push", (Java.Lang.Object) value);
			}
		}

		/// <summary>
		/// Same read and write path as PushEnabled, under the key "soundEnabled"; a missing key
		/// reads as true.
		/// </summary>
		public static bool SoundEnabled {
			get {
				return SharedPreferences.GetBoolean("soundEnabled", true);
			}
			set {
				SetConfiguration("soundEnabled", (Java.Lang.Object) value);
			}
		}

		/// <summary>
		/// Like PushEnabled_V3, this property keeps its own key, "sound", so it does not follow
		/// SoundEnabled, and code that mixes the two properties can see them disagree.
		/// </summary>
		public static bool SoundEnabled_V3 {
			get {
				return SharedPreferences.GetBoolean("sound", true);
			}
			set {
				SetConfiguration("sound", (Java.Lang.Object) value);
			}
		}

		/// <summary>
		/// Same pattern for vibration under "vibrateEnabled"; a missing key reads as true, because
		/// true is the default passed to GetBoolean.
		/// </summary>
		public static bool VibrateEnabled {
			get {
				return SharedPreferences.GetBoolean("vibrateEnabled", true);
			}
			set {
				SetConfiguration("vibrateEnabled", (Java.Lang.Object) value);
			}
		}

		/// <summary>
		/// Keyed by "vibrate" and independent of VibrateEnabled. The six flag properties use six
		/// distinct keys, so none of them shares storage with another.
		/// </summary>
		public static bool VibrateEnabled_V3 {
			get {
				return SharedPreferences.GetBoolean("vibrate", true);
			}
			set {
				SetConfiguration("vibrate", (Java.Lang.Object) value);
			}
		}
		/// <summary>
		/// Cached JNI field ID for the Java static int activityCounter, shared by the getter and
		/// the setter. Either accessor fills it on first use, so they can run in any order.
		/// </summary>
		static IntPtr activityCounter_jfieldId;

		/// <summary>
		/// Reads and writes the Java static field directly, with no Java method running on either
		/// side. The property is protected, so only subclasses reach it from C#.
		/// </summary>
		[global::Android.Runtime.Register ("activityCounter")]
		protected static int ActivityCounter {
			get {
				if (activityCounter_jfieldId == IntPtr.Zero)
					activityCounter_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "activityCounter", "I");
				// The "I" descriptor makes the field a Java int. GetStaticIntField matches it
				// here, and the int overload of SetStaticField matches it in the setter.
				return JNIEnv.GetStaticIntField (class_ref, activityCounter_jfieldId);
			}
			set {
				if (activityCounter_jfieldId == IntPtr.Zero)
					activityCounter_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "activityCounter", "I");
				try {
					JNIEnv.SetStaticField (class_ref, activityCounter_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached field ID for galmeriaConfiguration, whose type the descriptor gives as
		/// com/galmeria/Configuration.
		/// </summary>
		static IntPtr galmeriaConfiguration_jfieldId;

		/// <summary>
		/// Gives direct access to the Java static field. A null field reads as null, and a write
		/// stores the value's Java handle into the field as is.
		/// </summary>
		[global::Android.Runtime.Register ("galmeriaConfiguration")]
		public static global::Com.Galmeria.Configuration GalmeriaConfiguration {
			get {
				if (galmeriaConfiguration_jfieldId == IntPtr.Zero)
					galmeriaConfiguration_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "galmeriaConfiguration", "Lcom/galmeria/Configuration;");
				// GetStaticObjectField returns a local reference, which this thread owns until the
				// next line hands it on.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, galmeriaConfiguration_jfieldId);
				// GetObject returns the managed wrapper for the Java object and takes over the
				// local reference from the line above, so no separate delete is needed here.
				return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Configuration> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (galmeriaConfiguration_jfieldId == IntPtr.Zero)
					galmeriaConfiguration_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "galmeriaConfiguration", "Lcom/galmeria/Configuration;");
				// ToLocalJniHandle gives a new local reference to the value's Java object; for a
				// null value it gives zero, which stores null into the field.
				IntPtr native_value = JNIEnv.ToLocalJniHandle ((global::Java.Lang.Object) value);
				try {
					JNIEnv.SetStaticField (class_ref, galmeriaConfiguration_jfieldId, native_value);
				} finally {
					// The Java field now holds its own reference, so the temporary local one is
					// deleted. Deleting it in finally also frees it when SetStaticField throws,
					// which keeps local references from piling up on threads that stay in managed
					// code.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for the static String feedbackSuffix.
		/// </summary>
		static IntPtr feedbackSuffix_jfieldId;

		/// <summary>
		/// Strings cross JNI as Java objects. A read converts the field's Java string to a .NET
		/// string, and a write builds a new Java string from value, so the field never holds the
		/// .NET string itself.
		/// </summary>
		[global::Android.Runtime.Register ("feedbackSuffix")]
		public static string FeedbackSuffix {
			get {
				if (feedbackSuffix_jfieldId == IntPtr.Zero)
					feedbackSuffix_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "feedbackSuffix", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, feedbackSuffix_jfieldId);
				// GetString copies the characters into a .NET string and, because of
				// TransferLocalRef, deletes the local reference it was handed; a null field gives
				// null.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (feedbackSuffix_jfieldId == IntPtr.Zero)
					feedbackSuffix_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "feedbackSuffix", "Ljava/lang/String;");
				// NewString makes a local Java string with the same characters; finally releases
				// it once the field refers to it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetStaticField (class_ref, feedbackSuffix_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for the Context held in the Java static field mContext.
		/// </summary>
		static IntPtr mContext_jfieldId;

		/// <summary>
		/// Reads and writes the field without calling any Java method. GetmContext and SetmContext
		/// call Java methods instead, and what those methods do beyond this field is up to the Java
		/// class.
		/// </summary>
		[global::Android.Runtime.Register ("mContext")]
		public static global::Android.Content.Context MContext {
			get {
				if (mContext_jfieldId == IntPtr.Zero)
					mContext_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mContext", "Landroid/content/Context;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, mContext_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mContext_jfieldId == IntPtr.Zero)
					mContext_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mContext", "Landroid/content/Context;");
				// The Context is stored by its Java handle, and a null value clears the field.
				IntPtr native_value = JNIEnv.ToLocalJniHandle ((global::Java.Lang.Object) value);
				try {
					JNIEnv.SetStaticField (class_ref, mContext_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for the static long mOldTimeInAppT0; "J" is the JNI descriptor for a
		/// Java long.
		/// </summary>
		static IntPtr mOldTimeInAppT0_jfieldId;

		/// <summary>
		/// A Java long maps to a C# long with no conversion, so the value passes unchanged in both
		/// directions, and like the other field accessors this one runs no Java method.
		/// </summary>
		[global::Android.Runtime.Register ("mOldTimeInAppT0")]
		public static long MOldTimeInAppT0 {
			get {
				if (mOldTimeInAppT0_jfieldId == IntPtr.Zero)
					mOldTimeInAppT0_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mOldTimeInAppT0", "J");
				return JNIEnv.GetStaticLongField (class_ref, mOldTimeInAppT0_jfieldId);
			}
			set {
				if (mOldTimeInAppT0_jfieldId == IntPtr.Zero)
					mOldTimeInAppT0_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mOldTimeInAppT0", "J");
				try {
					JNIEnv.SetStaticField (class_ref, mOldTimeInAppT0_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached field ID for mOldTimeInAppT1, kept apart from the T0 ID because each JNI field
		/// has its own ID, even when two fields share a class and a type.
		/// </summary>
		static IntPtr mOldTimeInAppT1_jfieldId;

		/// <summary>
		/// Same direct long access as MOldTimeInAppT0, applied to the second field.
		/// </summary>
		[global::Android.Runtime.Register ("mOldTimeInAppT1")]
		public static long MOldTimeInAppT1 {
			get {
				if (mOldTimeInAppT1_jfieldId == IntPtr.Zero)
					mOldTimeInAppT1_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mOldTimeInAppT1", "J");
				return JNIEnv.GetStaticLongField (class_ref, mOldTimeInAppT1_jfieldId);
			}
			set {
				if (mOldTimeInAppT1_jfieldId == IntPtr.Zero)
					mOldTimeInAppT1_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mOldTimeInAppT1", "J");
				try {
					JNIEnv.SetStaticField (class_ref, mOldTimeInAppT1_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached field ID for the static String moreAppsSuffix.
		/// </summary>
		static IntPtr moreAppsSuffix_jfieldId;

		/// <summary>
		/// Works like FeedbackSuffix: every write makes a new Java string, and every read builds a
		/// new .NET string from the field.
		/// </summary>
		[global::Android.Runtime.Register ("moreAppsSuffix")]
		public static string MoreAppsSuffix {
			get {
				if (moreAppsSuffix_jfieldId == IntPtr.Zero)
					moreAppsSuffix_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "moreAppsSuffix", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, moreAppsSuffix_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (moreAppsSuffix_jfieldId == IntPtr.Zero)
					moreAppsSuffix_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "moreAppsSuffix", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetStaticField (class_ref, moreAppsSuffix_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached field ID for sdkObserver. The descriptor names the Java interface type, which
		/// maps to IGalmeriaObserver in C#.
		/// </summary>
		static IntPtr sdkObserver_jfieldId;

		/// <summary>
		/// Protected raw access to the observer field, apart from the public SdkObserver property
		/// and the SetSdkObserver method, which go through Java methods. Without the leading
		/// underscore the name would clash with that public property.
		/// </summary>
		[global::Android.Runtime.Register ("sdkObserver")]
		protected static global::Com.Galmeria.IGalmeriaObserver _sdkObserver {
			get {
				if (sdkObserver_jfieldId == IntPtr.Zero)
					sdkObserver_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sdkObserver", "Lcom/galmeria/GalmeriaObserver;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, sdkObserver_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Galmeria.IGalmeriaObserver> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (sdkObserver_jfieldId == IntPtr.Zero)
					sdkObserver_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sdkObserver", "Lcom/galmeria/GalmeriaObserver;");
				// The cast lets ToLocalJniHandle accept the value. A non-null object that
				// implements IGalmeriaObserver but is not a Java.Lang.Object makes this cast throw
				// InvalidCastException.
				IntPtr native_value = JNIEnv.ToLocalJniHandle ((global::Java.Lang.Object) value);
				try {
					JNIEnv.SetStaticField (class_ref, sdkObserver_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Asks FindClass for the Java class on each use, but FindClass returns the handle kept in
		/// java_class_handle once it is set, so only the first use pays for the lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/GalmeriaManager", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// which managed type this binding stands for. The base compares them with the runtime type
		/// to tell a plain instance from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GalmeriaManager); }
		}


		/// <summary>
		/// Cached ID of the Java static getter getAdditionalRegistrationFields. The same lazy
		/// caching repeats for every property and method from here to the end, and each member has
		/// its own field.
		/// </summary>
		static IntPtr id_getAdditionalRegistrationFields;
		/// <summary>
		/// Read-only. The Java method returns a java.util.Map, which JavaDictionary.FromJniHandle
		/// turns into a dictionary with string keys and Java object values; a null map from Java
		/// gives null.
		/// </summary>
		public static global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> AdditionalRegistrationFields {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAdditionalRegistrationFields' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAdditionalRegistrationFields", "()Ljava/util/Map;", "GetGetAdditionalRegistrationFieldsHandler")]
			get {
				if (id_getAdditionalRegistrationFields == IntPtr.Zero)
					id_getAdditionalRegistrationFields = JNIEnv.GetStaticMethodID (class_ref, "getAdditionalRegistrationFields", "()Ljava/util/Map;");
				try {

					// TransferLocalRef passes ownership of the map's local reference to the
					// dictionary wrapper, so the reference is neither leaked nor deleted twice.
					return global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAdditionalRegistrationFields), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppClientVersion;
		/// <summary>
		/// Each read calls the Java getter again, and only the method ID is cached on the C# side,
		/// so a changed Java value shows up on the next read.
		/// </summary>
		public static string AppClientVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppClientVersion' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppClientVersion", "()Ljava/lang/String;", "GetGetAppClientVersionHandler")]
			get {
				if (id_getAppClientVersion == IntPtr.Zero)
					id_getAppClientVersion = JNIEnv.GetStaticMethodID (class_ref, "getAppClientVersion", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAppClientVersion), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppId;
		/// <summary>
		/// Returned as the boxed Java.Lang.Long rather than a long, so a Java null comes through as
		/// null; check for null before calling LongValue.
		/// </summary>
		public static global::Java.Lang.Long AppId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppId' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppId", "()Ljava/lang/Long;", "GetGetAppIdHandler")]
			get {
				if (id_getAppId == IntPtr.Zero)
					id_getAppId = JNIEnv.GetStaticMethodID (class_ref, "getAppId", "()Ljava/lang/Long;");
				try {
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallStaticObjectMethod (class_ref, id_getAppId), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppId_V3;
		/// <summary>
		/// Binds the separate Java method getAppId_V3, with its own cached ID; nothing in this
		/// binding ties its result to AppId.
		/// </summary>
		public static global::Java.Lang.Long AppId_V3 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppId_V3' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppId_V3", "()Ljava/lang/Long;", "GetGetAppId_V3Handler")]
			get {
				if (id_getAppId_V3 == IntPtr.Zero)
					id_getAppId_V3 = JNIEnv.GetStaticMethodID (class_ref, "getAppId_V3", "()Ljava/lang/Long;");
				try {
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallStaticObjectMethod (class_ref, id_getAppId_V3), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppInboxMessageTimeout;
		/// <summary>
		/// The Java method returns a primitive long ("J"), so unlike AppId this value is never null
		/// and needs no unboxing.
		/// </summary>
		public static long AppInboxMessageTimeout {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppInboxMessageTimeout' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppInboxMessageTimeout", "()J", "GetGetAppInboxMessageTimeoutHandler")]
			get {
				if (id_getAppInboxMessageTimeout == IntPtr.Zero)
					id_getAppInboxMessageTimeout = JNIEnv.GetStaticMethodID (class_ref, "getAppInboxMessageTimeout", "()J");
				try {
					return JNIEnv.CallStaticLongMethod  (class_ref, id_getAppInboxMessageTimeout);
				} finally {
				}
			}
		}

		static IntPtr id_getAppName;
		/// <summary>
		/// String getters like this one convert the returned Java string with GetString, so a null
		/// from Java arrives as a null .NET string, not an empty one.
		/// </summary>
		public static string AppName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppName' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppName", "()Ljava/lang/String;", "GetGetAppNameHandler")]
			get {
				if (id_getAppName == IntPtr.Zero)
					id_getAppName = JNIEnv.GetStaticMethodID (class_ref, "getAppName", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAppName), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppSDKId;
		/// <summary>
		/// Same string getter pattern as AppName, bound to getAppSDKId.
		/// </summary>
		public static string AppSDKId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppSDKId' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppSDKId", "()Ljava/lang/String;", "GetGetAppSDKIdHandler")]
			get {
				if (id_getAppSDKId == IntPtr.Zero)
					id_getAppSDKId = JNIEnv.GetStaticMethodID (class_ref, "getAppSDKId", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAppSDKId), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppUDIDHashed;
		/// <summary>
		/// Returns whatever string the Java getAppUDIDHashed method builds; no hashing happens on
		/// the C# side.
		/// </summary>
		public static string AppUDIDHashed {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppUDIDHashed' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppUDIDHashed", "()Ljava/lang/String;", "GetGetAppUDIDHashedHandler")]
			get {
				if (id_getAppUDIDHashed == IntPtr.Zero)
					id_getAppUDIDHashed = JNIEnv.GetStaticMethodID (class_ref, "getAppUDIDHashed", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAppUDIDHashed), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getAppVersion;
		/// <summary>
		/// Calls the Java getAppVersion method on each read. It is separate from the Version
		/// constant above, which is fixed at build time and makes no JNI call.
		/// </summary>
		public static string AppVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getAppVersion' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAppVersion", "()Ljava/lang/String;", "GetGetAppVersionHandler")]
			get {
				if (id_getAppVersion == IntPtr.Zero)
					id_getAppVersion = JNIEnv.GetStaticMethodID (class_ref, "getAppVersion", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAppVersion), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getBaseUrlSuffix;
		/// <summary>
		/// Returns the string built by the Java getter; a null passes through as null.
		/// </summary>
		public static string BaseUrlSuffix {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getBaseUrlSuffix' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getBaseUrlSuffix", "()Ljava/lang/String;", "GetGetBaseUrlSuffixHandler")]
			get {
				if (id_getBaseUrlSuffix == IntPtr.Zero)
					id_getBaseUrlSuffix = JNIEnv.GetStaticMethodID (class_ref, "getBaseUrlSuffix", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getBaseUrlSuffix), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getBigPictureStyle;
		/// <summary>
		/// Only a getter is bound here, so the C# property is read-only and writes go through the
		/// SetBigPictureStyle method.
		/// </summary>
		public static global::Android.Support.V4.App.NotificationCompat.BigPictureStyle BigPictureStyle {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getBigPictureStyle' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getBigPictureStyle", "()Landroid/support/v4/app/NotificationCompat$BigPictureStyle;", "GetGetBigPictureStyleHandler")]
			get {
				if (id_getBigPictureStyle == IntPtr.Zero)
					id_getBigPictureStyle = JNIEnv.GetStaticMethodID (class_ref, "getBigPictureStyle", "()Landroid/support/v4/app/NotificationCompat$BigPictureStyle;");
				try {
					// Wraps the returned style object as the support-library type; a null from
					// Java yields null.
					return global::Java.Lang.Object.GetObject<global::Android.Support.V4.App.NotificationCompat.BigPictureStyle> (JNIEnv.CallStaticObjectMethod (class_ref, id_getBigPictureStyle), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached ID for setBigPictureStyle; the field name spells out the parameter type from the
		/// JNI signature.
		/// </summary>
		static IntPtr id_setBigPictureStyle_Landroid_support_v4_app_NotificationCompat_BigPictureStyle_;
		[global::Android.Runtime.Register ("setBigPictureStyle", "(Landroid/support/v4/app/NotificationCompat$BigPictureStyle;)V", "")]
		public static unsafe void SetBigPictureStyle (global::Android.Support.V4.App.NotificationCompat.BigPictureStyle p0)
		{
			if (id_setBigPictureStyle_Landroid_support_v4_app_NotificationCompat_BigPictureStyle_ == IntPtr.Zero)
				id_setBigPictureStyle_Landroid_support_v4_app_NotificationCompat_BigPictureStyle_ = JNIEnv.GetStaticMethodID (class_ref, "setBigPictureStyle", "(Landroid/support/v4/app/NotificationCompat$BigPictureStyle;)V");
			// Places one JValue per argument on the stack. JNI reads them as the Java argument
			// list during the call, and the block is freed when the method returns.
			JValue* __args = stackalloc JValue [1];
			// A Java object argument is passed by its existing handle, and null is passed as a
			// null reference. No new local reference is made, so unlike string arguments nothing
			// has to be deleted afterwards.
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setBigPictureStyle_Landroid_support_v4_app_NotificationCompat_BigPictureStyle_, __args);
			} finally {
			}
		}

		static IntPtr id_getBigTextStyle;
		/// <summary>
		/// Read-only for the same reason as BigPictureStyle; write it through SetBigTextStyle.
		/// </summary>
		public static global::Android.Support.V4.App.NotificationCompat.BigTextStyle BigTextStyle {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getBigTextStyle' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getBigTextStyle", "()Landroid/support/v4/app/NotificationCompat$BigTextStyle;", "GetGetBigTextStyleHandler")]
			get {
				if (id_getBigTextStyle == IntPtr.Zero)
					id_getBigTextStyle = JNIEnv.GetStaticMethodID (class_ref, "getBigTextStyle", "()Landroid/support/v4/app/NotificationCompat$BigTextStyle;");
				try {
					return global::Java.Lang.Object.GetObject<global::Android.Support.V4.App.NotificationCompat.BigTextStyle> (JNIEnv.CallStaticObjectMethod (class_ref, id_getBigTextStyle), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same one-argument static call as SetBigPictureStyle, bound to setBigTextStyle.
		/// </summary>
		static IntPtr id_setBigTextStyle_Landroid_support_v4_app_NotificationCompat_BigTextStyle_;
		[global::Android.Runtime.Register ("setBigTextStyle", "(Landroid/support/v4/app/NotificationCompat$BigTextStyle;)V", "")]
		public static unsafe void SetBigTextStyle (global::Android.Support.V4.App.NotificationCompat.BigTextStyle p0)
		{
			if (id_setBigTextStyle_Landroid_support_v4_app_NotificationCompat_BigTextStyle_ == IntPtr.Zero)
				id_setBigTextStyle_Landroid_support_v4_app_NotificationCompat_BigTextStyle_ = JNIEnv.GetStaticMethodID (class_ref, "setBigTextStyle", "(Landroid/support/v4/app/NotificationCompat$BigTextStyle;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setBigTextStyle_Landroid_support_v4_app_NotificationCompat_BigTextStyle_, __args);
			} finally {
			}
		}

		static IntPtr id_getCachedMessages;
		/// <summary>
		/// Returns the Java Cursor wrapped as ICursor. This wrapper never closes it, so the caller
		/// decides when to call Close.
		/// </summary>
		public static global::Android.Database.ICursor CachedMessages {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getCachedMessages' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCachedMessages", "()Landroid/database/Cursor;", "GetGetCachedMessagesHandler")]
			get {
				if (id_getCachedMessages == IntPtr.Zero)
					id_getCachedMessages = JNIEnv.GetStaticMethodID (class_ref, "getCachedMessages", "()Landroid/database/Cursor;");
				try {
					return global::Java.Lang.Object.GetObject<global::Android.Database.ICursor> (JNIEnv.CallStaticObjectMethod (class_ref, id_getCachedMessages), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getClient;
		/// <summary>
		/// Read-only binding of getClient; assign through SetClient.
		/// </summary>
		public static global::Com.Galmeria.Connection.GalmeriaClient Client {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getClient' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getClient", "()Lcom/galmeria/connection/GalmeriaClient;", "GetGetClientHandler")]
			get {
				if (id_getClient == IntPtr.Zero)
					id_getClient = JNIEnv.GetStaticMethodID (class_ref, "getClient", "()Lcom/galmeria/connection/GalmeriaClient;");
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (JNIEnv.CallStaticObjectMethod (class_ref, id_getClient), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Passes the client's Java handle straight to setClient. A null argument sends a Java
		/// null, and the Java method decides what that means.
		/// </summary>
		static IntPtr id_setClient_Lcom_galmeria_connection_GalmeriaClient_;
		[global::Android.Runtime.Register ("setClient", "(Lcom/galmeria/connection/GalmeriaClient;)V", "")]
		public static unsafe void SetClient (global::Com.Galmeria.Connection.GalmeriaClient p0)
		{
			if (id_setClient_Lcom_galmeria_connection_GalmeriaClient_ == IntPtr.Zero)
				id_setClient_Lcom_galmeria_connection_GalmeriaClient_ = JNIEnv.GetStaticMethodID (class_ref, "setClient", "(Lcom/galmeria/connection/GalmeriaClient;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setClient_Lcom_galmeria_connection_GalmeriaClient_, __args);
			} finally {
			}
		}

		static IntPtr id_getClientApiURL;
		/// <summary>
		/// String getter; a null from Java is returned as null.
		/// </summary>
		public static string ClientApiURL {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getClientApiURL' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getClientApiURL", "()Ljava/lang/String;", "GetGetClientApiURLHandler")]
			get {
				if (id_getClientApiURL == IntPtr.Zero)
					id_getClientApiURL = JNIEnv.GetStaticMethodID (class_ref, "getClientApiURL", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getClientApiURL), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getConnectionTimeout;
		/// <summary>
		/// Returns the primitive int from getConnectionTimeout as is; no conversion or default is
		/// applied on the C# side.
		/// </summary>
		public static int ConnectionTimeout {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getConnectionTimeout' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getConnectionTimeout", "()I", "GetGetConnectionTimeoutHandler")]
			get {
				if (id_getConnectionTimeout == IntPtr.Zero)
					id_getConnectionTimeout = JNIEnv.GetStaticMethodID (class_ref, "getConnectionTimeout", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getConnectionTimeout);
				} finally {
				}
			}
		}

		static IntPtr id_getContext;
		/// <summary>
		/// Calls the Java getContext method. Reading the mContext field through MContext and
		/// calling getmContext through GetmContext are two other, separate JNI paths.
		/// </summary>
		public static global::Android.Content.Context Context {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getContext' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler")]
			get {
				if (id_getContext == IntPtr.Zero)
					id_getContext = JNIEnv.GetStaticMethodID (class_ref, "getContext", "()Landroid/content/Context;");
				try {
					return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallStaticObjectMethod (class_ref, id_getContext), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getCoppaShown;
		/// <summary>
		/// Returns the int from getCoppaShown unchanged; CallStaticIntMethod maps a Java int
		/// directly to a C# int.
		/// </summary>
		public static int CoppaShown {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getCoppaShown' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCoppaShown", "()I", "GetGetCoppaShownHandler")]
			get {
				if (id_getCoppaShown == IntPtr.Zero)
					id_getCoppaShown = JNIEnv.GetStaticMethodID (class_ref, "getCoppaShown", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getCoppaShown);
				} finally {
				}
			}
		}

		static IntPtr id_getCustomPushBuilder;
		/// <summary>
		/// Read-only binding of getCustomPushBuilder; set it with SetCustomPushBuilder.
		/// </summary>
		public static global::Com.Galmeria.Push.Notificationbuilder.CustomNotificationBuilder CustomPushBuilder {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getCustomPushBuilder' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCustomPushBuilder", "()Lcom/galmeria/push/notificationbuilder/CustomNotificationBuilder;", "GetGetCustomPushBuilderHandler")]
			get {
				if (id_getCustomPushBuilder == IntPtr.Zero)
					id_getCustomPushBuilder = JNIEnv.GetStaticMethodID (class_ref, "getCustomPushBuilder", "()Lcom/galmeria/push/notificationbuilder/CustomNotificationBuilder;");
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Push.Notificationbuilder.CustomNotificationBuilder> (JNIEnv.CallStaticObjectMethod (class_ref, id_getCustomPushBuilder), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Passes the builder by its handle, like the other object setters, so no local reference
		/// is created or freed.
		/// </summary>
		static IntPtr id_setCustomPushBuilder_Lcom_galmeria_push_notificationbuilder_CustomNotificationBuilder_;
		[global::Android.Runtime.Register ("setCustomPushBuilder", "(Lcom/galmeria/push/notificationbuilder/CustomNotificationBuilder;)V", "")]
		public static unsafe void SetCustomPushBuilder (global::Com.Galmeria.Push.Notificationbuilder.CustomNotificationBuilder p0)
		{
			if (id_setCustomPushBuilder_Lcom_galmeria_push_notificationbuilder_CustomNotificationBuilder_ == IntPtr.Zero)
				id_setCustomPushBuilder_Lcom_galmeria_push_notificationbuilder_CustomNotificationBuilder_ = JNIEnv.GetStaticMethodID (class_ref, "setCustomPushBuilder", "(Lcom/galmeria/push/notificationbuilder/CustomNotificationBuilder;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setCustomPushBuilder_Lcom_galmeria_push_notificationbuilder_CustomNotificationBuilder_, __args);
			} finally {
			}
		}

		static IntPtr id_getDeviceID;
		/// <summary>
		/// String getter for getDeviceID; null passes through.
		/// </summary>
		public static string DeviceID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getDeviceID' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getDeviceID", "()Ljava/lang/String;", "GetGetDeviceIDHandler")]
			get {
				if (id_getDeviceID == IntPtr.Zero)
					id_getDeviceID = JNIEnv.GetStaticMethodID (class_ref, "getDeviceID", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceID), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getFeedbackUrl;
		/// <summary>
		/// Gets the string from the Java getFeedbackUrl method, unlike FeedbackSuffix, which reads
		/// a field directly.
		/// </summary>
		public static string FeedbackUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getFeedbackUrl' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFeedbackUrl", "()Ljava/lang/String;", "GetGetFeedbackUrlHandler")]
			get {
				if (id_getFeedbackUrl == IntPtr.Zero)
					id_getFeedbackUrl = JNIEnv.GetStaticMethodID (class_ref, "getFeedbackUrl", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getFeedbackUrl), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getIdFromPayload;
		/// <summary>
		/// Matches SetIdFromPayload by name. The result is a primitive long, so it is never null.
		/// </summary>
		public static long IdFromPayload {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getIdFromPayload' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getIdFromPayload", "()J", "GetGetIdFromPayloadHandler")]
			get {
				if (id_getIdFromPayload == IntPtr.Zero)
					id_getIdFromPayload = JNIEnv.GetStaticMethodID (class_ref, "getIdFromPayload", "()J");
				try {
					return JNIEnv.CallStaticLongMethod  (class_ref, id_getIdFromPayload);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached ID for setIdFromPayload, whose "(J)V" signature takes one long and returns
		/// nothing.
		/// </summary>
		static IntPtr id_setIdFromPayload_J;
		[global::Android.Runtime.Register ("setIdFromPayload", "(J)V", "")]
		public static unsafe void SetIdFromPayload (long p0)
		{
			if (id_setIdFromPayload_J == IntPtr.Zero)
				id_setIdFromPayload_J = JNIEnv.GetStaticMethodID (class_ref, "setIdFromPayload", "(J)V");
			JValue* __args = stackalloc JValue [1];
			// The long is stored in the argument slot as a JNI jlong, with no local reference
			// involved.
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setIdFromPayload_J, __args);
			} finally {
			}
		}

		static IntPtr id_getInboxListItemView;
		/// <summary>
		/// Returns the int from getInboxListItemView as is.
		/// </summary>
		public static int InboxListItemView {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getInboxListItemView' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getInboxListItemView", "()I", "GetGetInboxListItemViewHandler")]
			get {
				if (id_getInboxListItemView == IntPtr.Zero)
					id_getInboxListItemView = JNIEnv.GetStaticMethodID (class_ref, "getInboxListItemView", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getInboxListItemView);
				} finally {
				}
			}
		}

		static IntPtr id_getInboxTitle;
		/// <summary>
		/// InboxTitle and InboxTitle_V3 bind two different Java methods. Each keeps its own cached
		/// ID, and neither falls back to the other when one returns null.
		/// </summary>
		public static string InboxTitle {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getInboxTitle' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getInboxTitle", "()Ljava/lang/String;", "GetGetInboxTitleHandler")]
			get {
				if (id_getInboxTitle == IntPtr.Zero)
					id_getInboxTitle = JNIEnv.GetStaticMethodID (class_ref, "getInboxTitle", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInboxTitle), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getInboxTitle_V3;
		public static string InboxTitle_V3 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getInboxTitle_V3' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getInboxTitle_V3", "()Ljava/lang/String;", "GetGetInboxTitle_V3Handler")]
			get {
				if (id_getInboxTitle_V3 == IntPtr.Zero)
					id_getInboxTitle_V3 = JNIEnv.GetStaticMethodID (class_ref, "getInboxTitle_V3", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInboxTitle_V3), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_isCustomInboxEnabled;
		/// <summary>
		/// Boolean getters map a Java boolean ("Z") to a C# bool through CallStaticBooleanMethod,
		/// and each read is a fresh JNI call.
		/// </summary>
		public static bool IsCustomInboxEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isCustomInboxEnabled' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isCustomInboxEnabled", "()Z", "GetIsCustomInboxEnabledHandler")]
			get {
				if (id_isCustomInboxEnabled == IntPtr.Zero)
					id_isCustomInboxEnabled = JNIEnv.GetStaticMethodID (class_ref, "isCustomInboxEnabled", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isCustomInboxEnabled);
				} finally {
				}
			}
		}

		static IntPtr id_isDebug;
		/// <summary>
		/// Each read returns whatever isDebug answers at that moment. The write side is the
		/// separate SetDebug method.
		/// </summary>
		public static bool IsDebug {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isDebug' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isDebug", "()Z", "GetIsDebugHandler")]
			get {
				if (id_isDebug == IntPtr.Zero)
					id_isDebug = JNIEnv.GetStaticMethodID (class_ref, "isDebug", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isDebug);
				} finally {
				}
			}
		}

		static IntPtr id_isFeedbackEnabled;
		/// <summary>
		/// IsFeedbackEnabled and IsFeedbackEnabled_V3 call two separate Java methods, and the C#
		/// side does not combine their results.
		/// </summary>
		public static bool IsFeedbackEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isFeedbackEnabled' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isFeedbackEnabled", "()Z", "GetIsFeedbackEnabledHandler")]
			get {
				if (id_isFeedbackEnabled == IntPtr.Zero)
					id_isFeedbackEnabled = JNIEnv.GetStaticMethodID (class_ref, "isFeedbackEnabled", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isFeedbackEnabled);
				} finally {
				}
			}
		}

		static IntPtr id_isFeedbackEnabled_V3;
		public static bool IsFeedbackEnabled_V3 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isFeedbackEnabled_V3' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isFeedbackEnabled_V3", "()Z", "GetIsFeedbackEnabled_V3Handler")]
			get {
				if (id_isFeedbackEnabled_V3 == IntPtr.Zero)
					id_isFeedbackEnabled_V3 = JNIEnv.GetStaticMethodID (class_ref, "isFeedbackEnabled_V3", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isFeedbackEnabled_V3);
				} finally {
				}
			}
		}

		static IntPtr id_isInboxEnabled;
		/// <summary>
		/// Returns the bool from isInboxEnabled, which is separate from IsCustomInboxEnabled and
		/// its own Java method.
		/// </summary>
		public static bool IsInboxEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isInboxEnabled' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isInboxEnabled", "()Z", "GetIsInboxEnabledHandler")]
			get {
				if (id_isInboxEnabled == IntPtr.Zero)
					id_isInboxEnabled = JNIEnv.GetStaticMethodID (class_ref, "isInboxEnabled", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isInboxEnabled);
				} finally {
				}
			}
		}

		static IntPtr id_isMoreAppsEnabled;
		/// <summary>
		/// As with feedback, the plain and _V3 checks are two independent Java calls.
		/// </summary>
		public static bool IsMoreAppsEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isMoreAppsEnabled' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isMoreAppsEnabled", "()Z", "GetIsMoreAppsEnabledHandler")]
			get {
				if (id_isMoreAppsEnabled == IntPtr.Zero)
					id_isMoreAppsEnabled = JNIEnv.GetStaticMethodID (class_ref, "isMoreAppsEnabled", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isMoreAppsEnabled);
				} finally {
				}
			}
		}

		static IntPtr id_isMoreAppsEnabled_V3;
		public static bool IsMoreAppsEnabled_V3 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='isMoreAppsEnabled_V3' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isMoreAppsEnabled_V3", "()Z", "GetIsMoreAppsEnabled_V3Handler")]
			get {
				if (id_isMoreAppsEnabled_V3 == IntPtr.Zero)
					id_isMoreAppsEnabled_V3 = JNIEnv.GetStaticMethodID (class_ref, "isMoreAppsEnabled_V3", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isMoreAppsEnabled_V3);
				} finally {
				}
			}
		}

		static IntPtr id_getLargeIconBitmap;
		/// <summary>
		/// Wraps the Java Bitmap returned by getLargeIconBitmap; a Java null comes back as null.
		/// </summary>
		public static global::Android.Graphics.Bitmap LargeIconBitmap {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getLargeIconBitmap' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getLargeIconBitmap", "()Landroid/graphics/Bitmap;", "GetGetLargeIconBitmapHandler")]
			get {
				if (id_getLargeIconBitmap == IntPtr.Zero)
					id_getLargeIconBitmap = JNIEnv.GetStaticMethodID (class_ref, "getLargeIconBitmap", "()Landroid/graphics/Bitmap;");
				try {
					return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (JNIEnv.CallStaticObjectMethod (class_ref, id_getLargeIconBitmap), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getLastMessageID_V3;
		/// <summary>
		/// Returns the string from getLastMessageID_V3; this binding has no non-_V3 counterpart for
		/// it.
		/// </summary>
		public static string LastMessageID_V3 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getLastMessageID_V3' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getLastMessageID_V3", "()Ljava/lang/String;", "GetGetLastMessageID_V3Handler")]
			get {
				if (id_getLastMessageID_V3 == IntPtr.Zero)
					id_getLastMessageID_V3 = JNIEnv.GetStaticMethodID (class_ref, "getLastMessageID_V3", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getLastMessageID_V3), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getMessageLoadTries;
		/// <summary>
		/// MessageLoadTries and MessageLoadWait each read a Java int on every access, with no
		/// limits or defaults applied on this side.
		/// </summary>
		public static int MessageLoadTries {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getMessageLoadTries' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMessageLoadTries", "()I", "GetGetMessageLoadTriesHandler")]
			get {
				if (id_getMessageLoadTries == IntPtr.Zero)
					id_getMessageLoadTries = JNIEnv.GetStaticMethodID (class_ref, "getMessageLoadTries", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getMessageLoadTries);
				} finally {
				}
			}
		}

		static IntPtr id_getMessageLoadWait;
		public static int MessageLoadWait {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getMessageLoadWait' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMessageLoadWait", "()I", "GetGetMessageLoadWaitHandler")]
			get {
				if (id_getMessageLoadWait == IntPtr.Zero)
					id_getMessageLoadWait = JNIEnv.GetStaticMethodID (class_ref, "getMessageLoadWait", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getMessageLoadWait);
				} finally {
				}
			}
		}

		static IntPtr id_getMoreAppsUrl;
		/// <summary>
		/// Returns the string from the Java getMoreAppsUrl method; MoreAppsSuffix is a separate
		/// direct field access.
		/// </summary>
		public static string MoreAppsUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getMoreAppsUrl' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMoreAppsUrl", "()Ljava/lang/String;", "GetGetMoreAppsUrlHandler")]
			get {
				if (id_getMoreAppsUrl == IntPtr.Zero)
					id_getMoreAppsUrl = JNIEnv.GetStaticMethodID (class_ref, "getMoreAppsUrl", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getMoreAppsUrl), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getNumOfPushNotificationsToDisplay;
		/// <summary>
		/// Returned as a boxed Java.Lang.Long so that a Java null survives; check for null before
		/// calling LongValue.
		/// </summary>
		public static global::Java.Lang.Long NumOfPushNotificationsToDisplay {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getNumOfPushNotificationsToDisplay' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getNumOfPushNotificationsToDisplay", "()Ljava/lang/Long;", "GetGetNumOfPushNotificationsToDisplayHandler")]
			get {
				if (id_getNumOfPushNotificationsToDisplay == IntPtr.Zero)
					id_getNumOfPushNotificationsToDisplay = JNIEnv.GetStaticMethodID (class_ref, "getNumOfPushNotificationsToDisplay", "()Ljava/lang/Long;");
				try {
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallStaticObjectMethod (class_ref, id_getNumOfPushNotificationsToDisplay), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getPrefixNonSecure;
		/// <summary>
		/// PrefixNonSecure and PrefixSecure call two separate Java getters that return strings.
		/// </summary>
		public static string PrefixNonSecure {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getPrefixNonSecure' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getPrefixNonSecure", "()Ljava/lang/String;", "GetGetPrefixNonSecureHandler")]
			get {
				if (id_getPrefixNonSecure == IntPtr.Zero)
					id_getPrefixNonSecure = JNIEnv.GetStaticMethodID (class_ref, "getPrefixNonSecure", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getPrefixNonSecure), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getPrefixSecure;
		public static string PrefixSecure {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getPrefixSecure' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getPrefixSecure", "()Ljava/lang/String;", "GetGetPrefixSecureHandler")]
			get {
				if (id_getPrefixSecure == IntPtr.Zero)
					id_getPrefixSecure = JNIEnv.GetStaticMethodID (class_ref, "getPrefixSecure", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getPrefixSecure), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getPushOpenActivity;
		/// <summary>
		/// Returns the Java string from getPushOpenActivity. SetPushOpenedActivity further down
		/// binds setPushOpenedActivity, which is a different Java name.
		/// </summary>
		public static string PushOpenActivity {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getPushOpenActivity' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getPushOpenActivity", "()Ljava/lang/String;", "GetGetPushOpenActivityHandler")]
			get {
				if (id_getPushOpenActivity == IntPtr.Zero)
					id_getPushOpenActivity = JNIEnv.GetStaticMethodID (class_ref, "getPushOpenActivity", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getPushOpenActivity), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getPushStyle;
		/// <summary>
		/// The managed type GalmeriaNotificationBuilder.PushStyle stands for the Java
		/// NotificationBuilder$PushStyle named in the descriptor. JNI uses the descriptor, so
		/// renaming the C# type does not change the call.
		/// </summary>
		public static global::Com.Galmeria.Push.Notificationbuilder.GalmeriaNotificationBuilder.PushStyle PushStyle {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getPushStyle' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getPushStyle", "()Lcom/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle;", "GetGetPushStyleHandler")]
			get {
				if (id_getPushStyle == IntPtr.Zero)
					id_getPushStyle = JNIEnv.GetStaticMethodID (class_ref, "getPushStyle", "()Lcom/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle;");
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Push.Notificationbuilder.GalmeriaNotificationBuilder.PushStyle> (JNIEnv.CallStaticObjectMethod (class_ref, id_getPushStyle), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_setPushStyle_Lcom_galmeria_push_notificationbuilder_NotificationBuilder_PushStyle_;
		/// <summary>
		/// Passes the PushStyle object by its handle; a null argument is sent as a Java null.
		/// </summary>
		[global::Android.Runtime.Register ("setPushStyle", "(Lcom/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle;)V", "")]
		public static unsafe void SetPushStyle (global::Com.Galmeria.Push.Notificationbuilder.GalmeriaNotificationBuilder.PushStyle p0)
		{
			if (id_setPushStyle_Lcom_galmeria_push_notificationbuilder_NotificationBuilder_PushStyle_ == IntPtr.Zero)
				id_setPushStyle_Lcom_galmeria_push_notificationbuilder_NotificationBuilder_PushStyle_ = JNIEnv.GetStaticMethodID (class_ref, "setPushStyle", "(Lcom/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setPushStyle_Lcom_galmeria_push_notificationbuilder_NotificationBuilder_PushStyle_, __args);
			} finally {
			}
		}

		static IntPtr id_getSdkObserver;
		/// <summary>
		/// Goes through the Java getSdkObserver method, unlike the protected _sdkObserver property,
		/// which reads the field directly.
		/// </summary>
		public static global::Com.Galmeria.IGalmeriaObserver SdkObserver {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getSdkObserver' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSdkObserver", "()Lcom/galmeria/GalmeriaObserver;", "GetGetSdkObserverHandler")]
			get {
				if (id_getSdkObserver == IntPtr.Zero)
					id_getSdkObserver = JNIEnv.GetStaticMethodID (class_ref, "getSdkObserver", "()Lcom/galmeria/GalmeriaObserver;");
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Galmeria.IGalmeriaObserver> (JNIEnv.CallStaticObjectMethod (class_ref, id_getSdkObserver), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_setSdkObserver_Lcom_galmeria_GalmeriaObserver_;
		/// <summary>
		/// Sets the observer through the Java setSdkObserver method; JValue passes the object's
		/// Java handle.
		/// </summary>
		[global::Android.Runtime.Register ("setSdkObserver", "(Lcom/galmeria/GalmeriaObserver;)V", "")]
		public static unsafe void SetSdkObserver (global::Com.Galmeria.IGalmeriaObserver p0)
		{
			if (id_setSdkObserver_Lcom_galmeria_GalmeriaObserver_ == IntPtr.Zero)
				id_setSdkObserver_Lcom_galmeria_GalmeriaObserver_ = JNIEnv.GetStaticMethodID (class_ref, "setSdkObserver", "(Lcom/galmeria/GalmeriaObserver;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setSdkObserver_Lcom_galmeria_GalmeriaObserver_, __args);
			} finally {
			}
		}

		static IntPtr id_getSenderId;
		/// <summary>
		/// No-argument getSenderId. GetSenderId further down binds a different Java overload that
		/// takes a Context and has its own cached ID.
		/// </summary>
		public static string SenderId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getSenderId' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSenderId", "()Ljava/lang/String;", "GetGetSenderIdHandler")]
			get {
				if (id_getSenderId == IntPtr.Zero)
					id_getSenderId = JNIEnv.GetStaticMethodID (class_ref, "getSenderId", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getSenderId), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getServerApplicationConfiguration_V3;
		/// <summary>
		/// The Java method returns a boolean ("Z"), so this property exposes it as a bool despite
		/// its name.
		/// </summary>
		public static bool ServerApplicationConfiguration_V3 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getServerApplicationConfiguration_V3' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getServerApplicationConfiguration_V3", "()Z", "GetGetServerApplicationConfiguration_V3Handler")]
			get {
				if (id_getServerApplicationConfiguration_V3 == IntPtr.Zero)
					id_getServerApplicationConfiguration_V3 = JNIEnv.GetStaticMethodID (class_ref, "getServerApplicationConfiguration_V3", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getServerApplicationConfiguration_V3);
				} finally {
				}
			}
		}

		static IntPtr id_getSharedPreferences;
		/// <summary>
		/// Backs the six flag properties at the top of the class, and each of their reads calls
		/// this getter, which makes a JNI call every time. A null result makes those reads throw.
		/// </summary>
		public static global::Android.Content.ISharedPreferences SharedPreferences {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getSharedPreferences' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSharedPreferences", "()Landroid/content/SharedPreferences;", "GetGetSharedPreferencesHandler")]
			get {
				if (id_getSharedPreferences == IntPtr.Zero)
					id_getSharedPreferences = JNIEnv.GetStaticMethodID (class_ref, "getSharedPreferences", "()Landroid/content/SharedPreferences;");
				try {
					return global::Java.Lang.Object.GetObject<global::Android.Content.ISharedPreferences> (JNIEnv.CallStaticObjectMethod (class_ref, id_getSharedPreferences), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getSmallIconResourceId;
		/// <summary>
		/// Returns the int resource ID from getSmallIconResourceId; set it with
		/// SetSmallIconResourceId.
		/// </summary>
		public static int SmallIconResourceId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getSmallIconResourceId' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSmallIconResourceId", "()I", "GetGetSmallIconResourceIdHandler")]
			get {
				if (id_getSmallIconResourceId == IntPtr.Zero)
					id_getSmallIconResourceId = JNIEnv.GetStaticMethodID (class_ref, "getSmallIconResourceId", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getSmallIconResourceId);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached ID for setSmallIconResourceId, whose "(I)V" signature takes one int and returns
		/// nothing.
		/// </summary>
		static IntPtr id_setSmallIconResourceId_I;
		[global::Android.Runtime.Register ("setSmallIconResourceId", "(I)V", "")]
		public static unsafe void SetSmallIconResourceId (int p0)
		{
			if (id_setSmallIconResourceId_I == IntPtr.Zero)
				id_setSmallIconResourceId_I = JNIEnv.GetStaticMethodID (class_ref, "setSmallIconResourceId", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setSmallIconResourceId_I, __args);
			} finally {
			}
		}

		static IntPtr id_getURLFromPropFile;
		/// <summary>
		/// Returns the string from getURLFromPropFile; null passes through.
		/// </summary>
		public static string URLFromPropFile {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getURLFromPropFile' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getURLFromPropFile", "()Ljava/lang/String;", "GetGetURLFromPropFileHandler")]
			get {
				if (id_getURLFromPropFile == IntPtr.Zero)
					id_getURLFromPropFile = JNIEnv.GetStaticMethodID (class_ref, "getURLFromPropFile", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getURLFromPropFile), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getUnixTime;
		/// <summary>
		/// The Java method computes this primitive long entirely, and nothing here adjusts or
		/// caches it.
		/// </summary>
		public static long UnixTime {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getUnixTime' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getUnixTime", "()J", "GetGetUnixTimeHandler")]
			get {
				if (id_getUnixTime == IntPtr.Zero)
					id_getUnixTime = JNIEnv.GetStaticMethodID (class_ref, "getUnixTime", "()J");
				try {
					return JNIEnv.CallStaticLongMethod  (class_ref, id_getUnixTime);
				} finally {
				}
			}
		}

		static IntPtr id_GetUrl;
		/// <summary>
		/// Binds a Java method spelled GetUrl with a capital G. JNI lookups are case-sensitive, so
		/// the name must keep that case exactly.
		/// </summary>
		public static string Url {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='GetUrl' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetUrl", "()Ljava/lang/String;", "GetGetUrlHandler")]
			get {
				if (id_GetUrl == IntPtr.Zero)
					id_GetUrl = JNIEnv.GetStaticMethodID (class_ref, "GetUrl", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_GetUrl), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_GetUrlNonSecure;
		/// <summary>
		/// Same capitalised Java name pattern as Url, this time for GetUrlNonSecure.
		/// </summary>
		public static string UrlNonSecure {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='GetUrlNonSecure' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetUrlNonSecure", "()Ljava/lang/String;", "GetGetUrlNonSecureHandler")]
			get {
				if (id_GetUrlNonSecure == IntPtr.Zero)
					id_GetUrlNonSecure = JNIEnv.GetStaticMethodID (class_ref, "GetUrlNonSecure", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_GetUrlNonSecure), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getWidgetOpenActivity;
		/// <summary>
		/// Returns the string from getWidgetOpenActivity. SetWidgetActivity binds
		/// setWidgetActivity, a Java name without "Open".
		/// </summary>
		public static string WidgetOpenActivity {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='GalmeriaManager']/method[@name='getWidgetOpenActivity' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getWidgetOpenActivity", "()Ljava/lang/String;", "GetGetWidgetOpenActivityHandler")]
			get {
				if (id_getWidgetOpenActivity == IntPtr.Zero)
					id_getWidgetOpenActivity = JNIEnv.GetStaticMethodID (class_ref, "getWidgetOpenActivity", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getWidgetOpenActivity), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached ID for createIconImageForNotification, which takes a RemoteViews and a String
		/// argument.
		/// </summary>
		static IntPtr id_createIconImageForNotification_Landroid_widget_RemoteViews_Ljava_lang_String_;
		[global::Android.Runtime.Register ("createIconImageForNotification", "(Landroid/widget/RemoteViews;Ljava/lang/String;)V", "")]
		public static unsafe void CreateIconImageForNotification (global::Android.Widget.RemoteViews p0, string p1)
		{
			if (id_createIconImageForNotification_Landroid_widget_RemoteViews_Ljava_lang_String_ == IntPtr.Zero)
				id_createIconImageForNotification_Landroid_widget_RemoteViews_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "createIconImageForNotification", "(Landroid/widget/RemoteViews;Ljava/lang/String;)V");
			// Only the string needs a new local Java object, while the RemoteViews goes by its
			// existing handle. The string is built before the argument block so that its handle
			// can be placed in slot 1.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_createIconImageForNotification_Landroid_widget_RemoteViews_Ljava_lang_String_, __args);
			} finally {
				// Frees the Java string even if the call throws. The RemoteViews handle is not
				// deleted, because this method did not create it.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// All four GetCustomField methods bind the Java name getCustomField and differ only in the
		/// return type in the JNI signature. C# cannot overload on return type alone, so each gets
		/// its own name and cached ID.
		/// </summary>
		static IntPtr id_getCustomFieldFloat_Ljava_lang_String_;
		[global::Android.Runtime.Register ("getCustomField", "(Ljava/lang/String;)F", "")]
		public static unsafe float GetCustomFieldFloat (string p0)
		{
			if (id_getCustomFieldFloat_Ljava_lang_String_ == IntPtr.Zero)
				id_getCustomFieldFloat_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomField", "(Ljava/lang/String;)F");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// The result is stored and returned inside try, so finally deletes the argument string
			// only after the Java call has finished and its float is held in a local.
			float __ret;
			try {
				__ret = JNIEnv.CallStaticFloatMethod  (class_ref, id_getCustomFieldFloat_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Int variant, which picks the Java overload whose signature ends in I. For example,
		/// GetCustomFieldInt("x") and GetCustomFieldLong("x") make two different Java calls with
		/// the same key.
		/// </summary>
		static IntPtr id_getCustomFieldInt_Ljava_lang_String_;
		[global::Android.Runtime.Register ("getCustomField", "(Ljava/lang/String;)I", "")]
		public static unsafe int GetCustomFieldInt (string p0)
		{
			if (id_getCustomFieldInt_Ljava_lang_String_ == IntPtr.Zero)
				id_getCustomFieldInt_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomField", "(Ljava/lang/String;)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			int __ret;
			try {
				__ret = JNIEnv.CallStaticIntMethod  (class_ref, id_getCustomFieldInt_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Long variant, whose signature ends in J; the returned jlong maps directly to a C# long.
		/// </summary>
		static IntPtr id_getCustomFieldLong_Ljava_lang_String_;
		[global::Android.Runtime.Register ("getCustomField", "(Ljava/lang/String;)J", "")]
		public static unsafe long GetCustomFieldLong (string p0)
		{
			if (id_getCustomFieldLong_Ljava_lang_String_ == IntPtr.Zero)
				id_getCustomFieldLong_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomField", "(Ljava/lang/String;)J");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			long __ret;
			try {
				__ret = JNIEnv.CallStaticLongMethod  (class_ref, id_getCustomFieldLong_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// String variant. Unlike the other three it gets a Java object back, which GetString
		/// converts and frees, while finally frees the argument string.
		/// </summary>
		static IntPtr id_getCustomFieldString_Ljava_lang_String_;
		[global::Android.Runtime.Register ("getCustomField", "(Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string GetCustomFieldString (string p0)
		{
			if (id_getCustomFieldString_Ljava_lang_String_ == IntPtr.Zero)
				id_getCustomFieldString_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomField", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				IntPtr __ret = JNIEnv.CallStaticObjectMethod  (class_ref, id_getCustomFieldString_Ljava_lang_String_, __args);
				// The result is converted while the argument string still exists. Two local
				// references are released on this path: GetString frees the result, and
				// DeleteLocalRef frees the argument.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Sends a string to the Java getMessages method and returns a string. Finally frees the
		/// local argument string, and GetString frees the result.
		/// </summary>
		static IntPtr id_getMessages_Ljava_lang_String_;
		[global::Android.Runtime.Register ("getMessages", "(Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string GetMessages (string p0)
		{
			if (id_getMessages_Ljava_lang_String_ == IntPtr.Zero)
				id_getMessages_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getMessages", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				IntPtr __ret = JNIEnv.CallStaticObjectMethod  (class_ref, id_getMessages_Ljava_lang_String_, __args);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Despite its name, getOldTimeInApp returns void ("()V"), so this method yields nothing,
		/// and any value it fetches stays on the Java side.
		/// </summary>
		static IntPtr id_getOldTimeInApp;
		[global::Android.Runtime.Register ("getOldTimeInApp", "()V", "")]
		public static unsafe void GetOldTimeInApp ()
		{
			if (id_getOldTimeInApp == IntPtr.Zero)
				id_getOldTimeInApp = JNIEnv.GetStaticMethodID (class_ref, "getOldTimeInApp", "()V");
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_getOldTimeInApp);
			} finally {
			}
		}

		/// <summary>
		/// Overload of getSenderId that takes a Context; only the JNI signature tells it apart from
		/// the SenderId property. The Context goes by its handle, and GetString converts and frees
		/// the result.
		/// </summary>
		static IntPtr id_getSenderId_Landroid_content_Context_;
		[global::Android.Runtime.Register ("getSenderId", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetSenderId (global::Android.Content.Context p0)
		{
			if (id_getSenderId_Landroid_content_Context_ == IntPtr.Zero)
				id_getSenderId_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getSenderId", "(Landroid/content/Context;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getSenderId_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Context-taking overload of getSharedPreferences. The six flag properties do not use it;
		/// they use the no-argument SharedPreferences property.
		/// </summary>
		static IntPtr id_getSharedPreferences_Landroid_content_Context_;
		[global::Android.Runtime.Register ("getSharedPreferences", "(Landroid/content/Context;)Landroid/content/SharedPreferences;", "")]
		public static unsafe global::Android.Content.ISharedPreferences GetSharedPreferences (global::Android.Content.Context p0)
		{
			if (id_getSharedPreferences_Landroid_content_Context_ == IntPtr.Zero)
				id_getSharedPreferences_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getSharedPreferences", "(Landroid/content/Context;)Landroid/content/SharedPreferences;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				return global::Java.Lang.Object.GetObject<global::Android.Content.ISharedPreferences> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getSharedPreferences_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static IntPtr id_getmAppSecret;
		[global::Android.Runtime.Register ("getmAppSecret", "()Ljava/lang/String;", "")]
		public static unsafe string GetmAppSecret ()
		{
			if (id_getmAppSecret == IntPtr.Zero)
				id_getmAppSecret = JNIEnv.GetStaticMethodID (class_ref, "getmAppSecret", "()Ljava/lang/String;");
			try {
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getmAppSecret), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Calls the Java getmContext method, a different path from the MContext field accessor and
		/// the Context property.
		/// </summary>
		static IntPtr id_getmContext;
		[global::Android.Runtime.Register ("getmContext", "()Landroid/content/Context;", "")]
		public static unsafe global::Android.Content.Context GetmContext ()
		{
			if (id_getmContext == IntPtr.Zero)
				id_getmContext = JNIEnv.GetStaticMethodID (class_ref, "getmContext", "()Landroid/content/Context;");
			try {
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallStaticObjectMethod (class_ref, id_getmContext), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Protected static hook bound to the Java onStart method, which takes and returns nothing;
		/// only subclasses reach it from C#.
		/// </summary>
		static IntPtr id_onStart;
		[global::Android.Runtime.Register ("onStart", "()V", "")]
		protected static unsafe void OnStart ()
		{
			if (id_onStart == IntPtr.Zero)
				id_onStart = JNIEnv.GetStaticMethodID (class_ref, "onStart", "()V");
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_onStart);
			} finally {
			}
		}

		/// <summary>
		/// Unlike onStart, the Java onStop returns an int ("()I"), which is passed back unchanged.
		/// </summary>
		static IntPtr id_onStop;
		[global::Android.Runtime.Register ("onStop", "()I", "")]
		protected static unsafe int OnStop ()
		{
			if (id_onStop == IntPtr.Zero)
				id_onStop = JNIEnv.GetStaticMethodID (class_ref, "onStop", "()I");
			try {
				return JNIEnv.CallStaticIntMethod  (class_ref, id_onStop);
			} finally {
			}
		}

		/// <summary>
		/// Passes the Context by its handle to openGalmeriaDefinedActivity; the Java method decides
		/// which activity opens.
		/// </summary>
		static IntPtr id_openGalmeriaDefinedActivity_Landroid_content_Context_;
		[global::Android.Runtime.Register ("openGalmeriaDefinedActivity", "(Landroid/content/Context;)V", "")]
		public static unsafe void OpenGalmeriaDefinedActivity (global::Android.Content.Context p0)
		{
			if (id_openGalmeriaDefinedActivity_Landroid_content_Context_ == IntPtr.Zero)
				id_openGalmeriaDefinedActivity_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "openGalmeriaDefinedActivity", "(Landroid/content/Context;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_openGalmeriaDefinedActivity_Landroid_content_Context_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Removes a configuration entry by key through Java. The key becomes a local Java string
		/// that is deleted after the call.
		/// </summary>
		static IntPtr id_removeConfiguration_Ljava_lang_String_;
		[global::Android.Runtime.Register ("removeConfiguration", "(Ljava/lang/String;)V", "")]
		public static unsafe void RemoveConfiguration (string p0)
		{
			if (id_removeConfiguration_Ljava_lang_String_ == IntPtr.Zero)
				id_removeConfiguration_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "removeConfiguration", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_removeConfiguration_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Returns the Java boolean from reportApplicationActive_V3 as is.
		/// </summary>
		static IntPtr id_reportApplicationActive_V3;
		[global::Android.Runtime.Register ("reportApplicationActive_V3", "()Z", "")]
		public static unsafe bool ReportApplicationActive_V3 ()
		{
			if (id_reportApplicationActive_V3 == IntPtr.Zero)
				id_reportApplicationActive_V3 = JNIEnv.GetStaticMethodID (class_ref, "reportApplicationActive_V3", "()Z");
			try {
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_reportApplicationActive_V3);
			} finally {
			}
		}

		/// <summary>
		/// The Java signature takes a Bitmap, not an int, despite the method's name, so pass a
		/// Bitmap object, which goes by its handle.
		/// </summary>
		static IntPtr id_setBigIconResourceId_Landroid_graphics_Bitmap_;
		[global::Android.Runtime.Register ("setBigIconResourceId", "(Landroid/graphics/Bitmap;)V", "")]
		public static unsafe void SetBigIconResourceId (global::Android.Graphics.Bitmap p0)
		{
			if (id_setBigIconResourceId_Landroid_graphics_Bitmap_ == IntPtr.Zero)
				id_setBigIconResourceId_Landroid_graphics_Bitmap_ = JNIEnv.GetStaticMethodID (class_ref, "setBigIconResourceId", "(Landroid/graphics/Bitmap;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setBigIconResourceId_Landroid_graphics_Bitmap_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Writes a configuration entry, with the key as a new Java string and the value as any
		/// Java object passed by handle. The six flag setters at the top reach Java through here;
		/// for example, SoundEnabled = false passes "soundEnabled" and a boxed false.
		/// </summary>
		static IntPtr id_setConfiguration_Ljava_lang_String_Ljava_lang_Object_;
		[global::Android.Runtime.Register ("setConfiguration", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		public static unsafe void SetConfiguration (string p0, global::Java.Lang.Object p1)
		{
			if (id_setConfiguration_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_setConfiguration_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetStaticMethodID (class_ref, "setConfiguration", "(Ljava/lang/String;Ljava/lang/Object;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			// The value goes by its existing handle and is not deleted afterwards, because this
			// method did not create it; a null value sends a Java null.
			__args [1] = new JValue (p1);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setConfiguration_Ljava_lang_String_Ljava_lang_Object_, __args);
			} finally {
				// Only the key's local reference was created by this method, so it is the only one
				// deleted.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cached ID for setDebug, whose "(Z)V" signature takes one boolean; IsDebug above calls
		/// isDebug for reads.
		/// </summary>
		static IntPtr id_setDebug_Z;
		[global::Android.Runtime.Register ("setDebug", "(Z)V", "")]
		public static unsafe void SetDebug (bool p0)
		{
			if (id_setDebug_Z == IntPtr.Zero)
				id_setDebug_Z = JNIEnv.GetStaticMethodID (class_ref, "setDebug", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setDebug_Z, __args);
			} finally {
			}
		}

		/// <summary>
		/// Passes an activity name string to setPushOpenedActivity. The PushOpenActivity property
		/// reads through getPushOpenActivity, a differently spelt Java name.
		/// </summary>
		static IntPtr id_setPushOpenedActivity_Ljava_lang_String_;
		[global::Android.Runtime.Register ("setPushOpenedActivity", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetPushOpenedActivity (string p0)
		{
			if (id_setPushOpenedActivity_Ljava_lang_String_ == IntPtr.Zero)
				id_setPushOpenedActivity_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setPushOpenedActivity", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setPushOpenedActivity_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Takes a boxed Java.Lang.Boolean, so C# can pass null as well as true or false, and null
		/// is sent as a Java null.
		/// </summary>
		static IntPtr id_setReady_Ljava_lang_Boolean_;
		[global::Android.Runtime.Register ("setReady", "(Ljava/lang/Boolean;)V", "")]
		public static unsafe void SetReady (global::Java.Lang.Boolean p0)
		{
			if (id_setReady_Ljava_lang_Boolean_ == IntPtr.Zero)
				id_setReady_Ljava_lang_Boolean_ = JNIEnv.GetStaticMethodID (class_ref, "setReady", "(Ljava/lang/Boolean;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setReady_Ljava_lang_Boolean_, __args);
			} finally {
			}
		}

		/// <summary>
		/// setTimeInAppT0 and setTimeInAppT1 take no arguments and return nothing, and nothing on
		/// the C# side records a time.
		/// </summary>
		static IntPtr id_setTimeInAppT0;
		[global::Android.Runtime.Register ("setTimeInAppT0", "()V", "")]
		public static unsafe void SetTimeInAppT0 ()
		{
			if (id_setTimeInAppT0 == IntPtr.Zero)
				id_setTimeInAppT0 = JNIEnv.GetStaticMethodID (class_ref, "setTimeInAppT0", "()V");
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setTimeInAppT0);
			} finally {
			}
		}

		/// <summary>
		/// String overload of setTimeInApp; the argument becomes a local Java string that finally
		/// frees.
		/// </summary>
		static IntPtr id_setTimeInApp_Ljava_lang_String_;
		[global::Android.Runtime.Register ("setTimeInApp", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetTimeInApp (string p0)
		{
			if (id_setTimeInApp_Ljava_lang_String_ == IntPtr.Zero)
				id_setTimeInApp_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setTimeInApp", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setTimeInApp_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Same no-argument call shape as SetTimeInAppT0, bound to setTimeInAppT1.
		/// </summary>
		static IntPtr id_setTimeInAppT1;
		[global::Android.Runtime.Register ("setTimeInAppT1", "()V", "")]
		public static unsafe void SetTimeInAppT1 ()
		{
			if (id_setTimeInAppT1 == IntPtr.Zero)
				id_setTimeInAppT1 = JNIEnv.GetStaticMethodID (class_ref, "setTimeInAppT1", "()V");
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setTimeInAppT1);
			} finally {
			}
		}

		/// <summary>
		/// Sends an activity name to setWidgetActivity; WidgetOpenActivity reads through
		/// getWidgetOpenActivity.
		/// </summary>
		static IntPtr id_setWidgetActivity_Ljava_lang_String_;
		[global::Android.Runtime.Register ("setWidgetActivity", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetWidgetActivity (string p0)
		{
			if (id_setWidgetActivity_Ljava_lang_String_ == IntPtr.Zero)
				id_setWidgetActivity_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setWidgetActivity", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setWidgetActivity_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Calls setmContext with the Context by its handle, instead of writing the mContext field
		/// the way the MContext setter does.
		/// </summary>
		static IntPtr id_setmContext_Landroid_content_Context_;
		[global::Android.Runtime.Register ("setmContext", "(Landroid/content/Context;)V", "")]
		public static unsafe void SetmContext (global::Android.Content.Context p0)
		{
			if (id_setmContext_Landroid_content_Context_ == IntPtr.Zero)
				id_setmContext_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "setmContext", "(Landroid/content/Context;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setmContext_Landroid_content_Context_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Returns the Java boolean from timeToUpdateConfiguration. The Java side makes the
		/// decision on every call, and nothing is cached here.
		/// </summary>
		static IntPtr id_timeToUpdateConfiguration;
		[global::Android.Runtime.Register ("timeToUpdateConfiguration", "()Z", "")]
		public static unsafe bool TimeToUpdateConfiguration ()
		{
			if (id_timeToUpdateConfiguration == IntPtr.Zero)
				id_timeToUpdateConfiguration = JNIEnv.GetStaticMethodID (class_ref, "timeToUpdateConfiguration", "()Z");
			try {
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_timeToUpdateConfiguration);
			} finally {
			}
		}

	}
}
#pragma warning restore 1591
