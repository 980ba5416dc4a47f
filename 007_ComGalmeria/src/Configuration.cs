/*
 * Managed view of an abstract Java configuration class. It carries string constants mirrored from
 * that class's static final fields, two static Java fields read and written through JNI field IDs,
 * and static getters that call Java static methods. It also has one virtual instance property that
 * Java can dispatch back into managed code. Field and method IDs are looked up on first use and
 * kept in static IntPtr fields. The class handle itself is resolved lazily by name.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Com.Galmeria {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria']/class[@name='Configuration']"
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/Configuration", DoNotGenerateAcw=true)]
	public abstract partial class Configuration : global::Java.Lang.Object {
		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("API_DISPLAY_LAST")]
		public const string ApiDisplayLast = (string) "display_last";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("API_URL")]
		public const string ApiUrl = (string) "api_link";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("API_URL_PREFIX")]
		public const string ApiUrlPrefix = (string) "url_prefix";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("APP_ID")]
		public const string AppId = (string) "id";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("APP_ID_V3")]
		public const string AppIdV3 = (string) "id";

		// Field.Static
		[global::Android.Runtime.RegisterAttribute ("AppInboxMessageTimeout")]
		protected static long AppInboxMessageTimeoutField {
			get {
				// The field ID is shared by the getter and setter, so whichever runs first
				// performs the lookup; "J" is the JNI descriptor for long.
				if (AppInboxMessageTimeout_jfieldId == IntPtr.Zero)
					AppInboxMessageTimeout_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AppInboxMessageTimeout", "J");
				// Reads the Java static field directly, unlike AppInboxMessageTimeout, which calls
				// a Java method and passes back whatever that method returns.
				return JNIEnv.GetStaticLongField (class_ref, AppInboxMessageTimeout_jfieldId);
			}
			set {
				if (AppInboxMessageTimeout_jfieldId == IntPtr.Zero)
					AppInboxMessageTimeout_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AppInboxMessageTimeout", "J");
				try {
					// The long is written straight into the static field; no local reference is
					// created, so nothing needs freeing.
					JNIEnv.SetStaticField (class_ref, AppInboxMessageTimeout_jfieldId, value);
				} finally {
				}
			}
		}
		/// <summary>
		/// Zero until the first get or set of AppInboxMessageTimeoutField.
		/// </summary>
		static IntPtr AppInboxMessageTimeout_jfieldId;

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("COPPA_ENABLE")]
		public const string CoppaEnable = (string) "coppa";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("COPPA_LINK")]
		public const string CoppaLink = (string) "coppa_link";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("COPPA_SHOWN")]
		public const string CoppaShown = (string) "coppa_shown";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("COUNTRY_CODE")]
		public const string CountryCode = (string) "countryCode";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("CUSTOM_INBOX")]
		public const string CustomInbox = (string) "customInbox";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("DEFAULT_VALUES")]
		public const string DefaultValues = (string) "default_values";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("DELETED_MSGS")]
		public const string DeletedMsgs = (string) "del_messages";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("FEEDBACK_ENABLED")]
		public const string FeedbackEnabled = (string) "feedback";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("FEEDBACK_ENABLED_V3")]
		public const string FeedbackEnabledV3 = (string) "feedback";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("HAS_INBOX_V3")]
		public const string HasInboxV3 = (string) "inbox";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("IS_DELETED")]
		public const string IsDeleted = (string) "deleted";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("LAST_CHECKED")]
		public const string LastChecked = (string) "last_checked";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("LINK_SQS")]
		public const string LinkSqs = (string) "sqs_link";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("MAILBOX_TITLE")]
		public const string MailboxTitle = (string) "mailboxTitle";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("MAILBOX_TITLE_V3")]
		public const string MailboxTitleV3 = (string) "mailboxTitle";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("MORE_APPS_ENABLED")]
		public const string MoreAppsEnabled = (string) "moreApps";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("MORE_APPS_ENABLED_V3")]
		public const string MoreAppsEnabledV3 = (string) "moreApps";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("NOTIFICATION_QUEUE_LIST")]
		public const string NotificationQueueList = (string) "notification_list";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("PASS_SQS")]
		public const string PassSqs = (string) "key";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("POWERED_LINK_V3")]
		public const string PoweredLinkV3 = (string) "powered";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("PROJECT_ID")]
		public const string ProjectId = (string) "google_pid";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("PUSH_ENABLED")]
		public const string PushEnabled = (string) "pushEnabled";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("PUSH_ENABLED_V3")]
		public const string PushEnabledV3 = (string) "push";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("RTL")]
		public const string Rtl = (string) "RTL";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("RTL_V3")]
		public const string RtlV3 = (string) "RTL";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("SLEEP")]
		public const string Sleep = (string) "sleep";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("SOUND_ENABLED")]
		public const string SoundEnabled = (string) "soundEnabled";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("SOUND_ENABLED_V3")]
		public const string SoundEnabledV3 = (string) "sound";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("SPALSH")]
		public const string Spalsh = (string) "splash";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("TIMEOUT")]
		public const string Timeout = (string) "timeout";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("UDIDHASHED")]
		public const string Udidhashed = (string) "UDIDHashed";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("UNIX_TIME")]
		public const string UnixTime = (string) "unix_time";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("USER_SQS")]
		public const string UserSqs = (string) "secret";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("UUID")]
		public const string Uuid = (string) "uuid";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("VIBRATE_ENABLED")]
		public const string VibrateEnabled = (string) "vibrateEnabled";

		// Field.Constant
		[global::Android.Runtime.RegisterAttribute ("VIBRATE_ENABLED_V3")]
		public const string VibrateEnabledV3 = (string) "vibrate";

		// Field.Static
		[global::Android.Runtime.RegisterAttribute ("pushOpenActivity")]
		public static string pushOpenActivityField {
			get {
				// Same lazy lookup as the long field, with the descriptor for java.lang.String.
				if (pushOpenActivity_jfieldId == IntPtr.Zero)
					pushOpenActivity_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "pushOpenActivity", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, pushOpenActivity_jfieldId);
				// GetStaticObjectField yields a local reference; passing TransferLocalRef lets
				// GetString free it after copying the text into a managed string.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (pushOpenActivity_jfieldId == IntPtr.Zero)
					pushOpenActivity_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "pushOpenActivity", "Ljava/lang/String;");
				// NewString creates a local Java string that this setter owns.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetStaticField (class_ref, pushOpenActivity_jfieldId, native_value);
				} finally {
					// Runs even if SetStaticField throws, so the local string reference is always
					// released.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		/// <summary>
		/// Shared by the pushOpenActivityField getter and setter.
		/// </summary>
		static IntPtr pushOpenActivity_jfieldId;

		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every static member below passes this handle to JNI, so the first such access triggers
		/// the class lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/Configuration", ref java_class_handle);
			}
		}

		/// <summary>
		/// Identifies the Java class this peer stands for when the runtime chooses between virtual
		/// and non-virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Configuration); }
		}

		/// <summary>
		/// Wraps an existing Java object; ConfigurationInvoker uses this constructor.
		/// </summary>
		protected Configuration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria']/class[@name='Configuration']/constructor[@name='Configuration' and count(parameter)=0]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public Configuration () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An already bound peer keeps its Java object.
			if (Handle != IntPtr.Zero) {
				return;
			}
			try {

				// Managed subclasses take this branch and create an instance of their own Java
				// type, found through the managed Type.
				if (GetType () != typeof (Configuration)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Constructor ID is looked up once and reused.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The handle is bound before FinishCreateInstance runs, so the new object is
				// attached to this peer during construction.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			}
			finally {
			}
		}

#pragma warning disable 0169
		static IntPtr id_SetAppDefaultActivityClass_Ljava_lang_String_;
		static IntPtr id_SetAppNoInbox_Z;
		static IntPtr id_SetAppSDKKey_Ljava_lang_String_;
		static IntPtr id_SetAppSecretKey_Ljava_lang_String_;
		static IntPtr id_SetGalmeriaInboxEnable_Z;
		static IntPtr id_setPushOpenActivity_Ljava_lang_String_;
#pragma warning restore 0169

		/// <summary>
		/// The static getters below share one pattern: look up the static method ID on first use,
		/// call the Java static method on class_ref, and convert the result.
		/// </summary>
		static IntPtr id_GetAppDefaultActivityClass;
		public static string AppDefaultActivityClass {
			[global::Android.Runtime.Register ("GetAppDefaultActivityClass", "()Ljava/lang/String;", "GetGetAppDefaultActivityClassHandler")]
			get {
				if (id_GetAppDefaultActivityClass == IntPtr.Zero)
					id_GetAppDefaultActivityClass = JNIEnv.GetStaticMethodID (class_ref, "GetAppDefaultActivityClass", "()Ljava/lang/String;");
				try {
					// The returned local string reference is converted and freed by GetString
					// through TransferLocalRef.
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_GetAppDefaultActivityClass), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_GetAppInboxMessageTimeout;
		public static long AppInboxMessageTimeout {
			[global::Android.Runtime.Register ("GetAppInboxMessageTimeout", "()J", "GetGetAppInboxMessageTimeoutHandler")]
			get {
				if (id_GetAppInboxMessageTimeout == IntPtr.Zero)
					id_GetAppInboxMessageTimeout = JNIEnv.GetStaticMethodID (class_ref, "GetAppInboxMessageTimeout", "()J");
				try {
					return JNIEnv.CallStaticLongMethod  (class_ref, id_GetAppInboxMessageTimeout);
				} finally {
				}
			}
		}

		static IntPtr id_GetAppNoInbox;
		public static bool AppNoInbox {
			[global::Android.Runtime.Register ("GetAppNoInbox", "()Z", "GetGetAppNoInboxHandler")]
			get {
				if (id_GetAppNoInbox == IntPtr.Zero)
					id_GetAppNoInbox = JNIEnv.GetStaticMethodID (class_ref, "GetAppNoInbox", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_GetAppNoInbox);
				} finally {
				}
			}
		}

		static IntPtr id_GetAppSDKKey;
		public static string AppSDKKey {
			[global::Android.Runtime.Register ("GetAppSDKKey", "()Ljava/lang/String;", "GetGetAppSDKKeyHandler")]
			get {
				if (id_GetAppSDKKey == IntPtr.Zero)
					id_GetAppSDKKey = JNIEnv.GetStaticMethodID (class_ref, "GetAppSDKKey", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_GetAppSDKKey), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_GetAppSecretKey;
		public static string AppSecretKey {
			[global::Android.Runtime.Register ("GetAppSecretKey", "()Ljava/lang/String;", "GetGetAppSecretKeyHandler")]
			get {
				if (id_GetAppSecretKey == IntPtr.Zero)
					id_GetAppSecretKey = JNIEnv.GetStaticMethodID (class_ref, "GetAppSecretKey", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_GetAppSecretKey), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_GetGalmeriaInboxEnable;
		public static bool GalmeriaInboxEnable {
			[global::Android.Runtime.Register ("GetGalmeriaInboxEnable", "()Z", "GetGetGalmeriaInboxEnableHandler")]
			get {
				if (id_GetGalmeriaInboxEnable == IntPtr.Zero)
					id_GetGalmeriaInboxEnable = JNIEnv.GetStaticMethodID (class_ref, "GetGalmeriaInboxEnable", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_GetGalmeriaInboxEnable);
				} finally {
				}
			}
		}

		static IntPtr id_getPushOpenActivity;
		public static string PushOpenActivity {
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

		/// <summary>
		/// Instance method ID, looked up with GetMethodID rather than GetStaticMethodID because the
		/// property is per object.
		/// </summary>
		static IntPtr id_getServerConfiguration_V3;
		public virtual unsafe bool ServerConfiguration_V3 {
			[global::Android.Runtime.Register ("getServerConfiguration_V3", "()Z", "GetGetServerConfiguration_V3Handler")]
			get {
				if (id_getServerConfiguration_V3 == IntPtr.Zero)
					id_getServerConfiguration_V3 = JNIEnv.GetMethodID (class_ref, "getServerConfiguration_V3", "()Z");
				try {
					// When the runtime type equals ThresholdType there is no managed override, so
					// a normal virtual call reaches the Java object's own implementation.
					// Otherwise a managed subclass is calling the base property, and a non-virtual
					// call to ThresholdClass's method avoids Java dispatching back into that
					// override. That branch looks the method ID up on every call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_getServerConfiguration_V3);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getServerConfiguration_V3", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Kept in a static field so the same delegate is handed out on every request and stays
		/// reachable.
		/// </summary>
		static Delegate cb_getServerConfiguration_V3;
#pragma warning disable 0169
		static Delegate GetGetServerConfiguration_V3Handler ()
		{
			if (cb_getServerConfiguration_V3 == null)
				cb_getServerConfiguration_V3 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetServerConfiguration_V3);
			return cb_getServerConfiguration_V3;
		}

		/// <summary>
		/// Java-to-managed path: resolves the peer without taking its reference and reads the
		/// virtual property, so a managed subclass's override supplies the value Java receives.
		/// </summary>
		static bool n_GetServerConfiguration_V3 (IntPtr jnienv, IntPtr native__this)
		{
			Configuration __this = global::Java.Lang.Object.GetObject<Configuration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ServerConfiguration_V3;
		}
#pragma warning restore 0169
	}
}
#pragma warning restore 1591
