using System;
using Android.Runtime;

namespace Com.Galmeria {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']"
	[Register ("com/galmeria/Actions_V3", DoNotGenerateAcw=true)]
	public class Actions_V3 : Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='ALIAS']"
		[Register ("ALIAS")]
		public const string Alias = (string) "alias";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='ATTRIBUTE']"
		[Register ("ATTRIBUTE")]
		public const string Attribute = (string) "attribute";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='CHANGE_DEVICE_ID']"
		[Register ("CHANGE_DEVICE_ID")]
		public const string ChangeDeviceId = (string) "ChangeDeviceID";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEFAULT_VALUES']"
		[Register ("DEFAULT_VALUES")]
		public const string DefaultValues = (string) "default_values";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_ACTIVATE']"
		[Register ("DEVICE_ACTIVATE")]
		public const string DeviceActivate = (string) "ApplicationActivate";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_BG']"
		[Register ("DEVICE_BG")]
		public const string DeviceBg = (string) "ApplicationToBG";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_INCREASE_INAPP_PAYMENT']"
		[Register ("DEVICE_INCREASE_INAPP_PAYMENT")]
		public const string DeviceIncreaseInappPayment = (string) "IncreaseInAppPayment";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_INCREASE_NUM_OF_PRODUCTS']"
		[Register ("DEVICE_INCREASE_NUM_OF_PRODUCTS")]
		public const string DeviceIncreaseNumOfProducts = (string) "IncreaseNumOfProductPurchased";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_OPT_OUT']"
		[Register ("DEVICE_OPT_OUT")]
		public const string DeviceOptOut = (string) "OptOut";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_PUSH_OPEN']"
		[Register ("DEVICE_PUSH_OPEN")]
		public const string DevicePushOpen = (string) "DevicePushOpen";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_PUSH_RICH_OPEN']"
		[Register ("DEVICE_PUSH_RICH_OPEN")]
		public const string DevicePushRichOpen = (string) "RichPushOpen";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_REGISTER']"
		[Register ("DEVICE_REGISTER")]
		public const string DeviceRegister = (string) "DeviceAdd";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_RICH_OPEN']"
		[Register ("DEVICE_RICH_OPEN")]
		public const string DeviceRichOpen = (string) "DeviceRichOpen";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_SET_ALIAS']"
		[Register ("DEVICE_SET_ALIAS")]
		public const string DeviceSetAlias = (string) "SetAlias";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_SET_DATES']"
		[Register ("DEVICE_SET_DATES")]
		public const string DeviceSetDates = (string) "SetDateField";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_SET_NUMERIC']"
		[Register ("DEVICE_SET_NUMERIC")]
		public const string DeviceSetNumeric = (string) "SetNumericField";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_SET_QUIET_TIME']"
		[Register ("DEVICE_SET_QUIET_TIME")]
		public const string DeviceSetQuietTime = (string) "SetQuietTime";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_SET_TAGS']"
		[Register ("DEVICE_SET_TAGS")]
		public const string DeviceSetTags = (string) "SetTags";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_TAGS']"
		[Register ("DEVICE_TAGS")]
		public const string DeviceTags = (string) "DeviceTags";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_UPDATE']"
		[Register ("DEVICE_UPDATE")]
		public const string DeviceUpdate = (string) "UpdateFields";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEVICE_UPDATE_TAGS']"
		[Register ("DEVICE_UPDATE_TAGS")]
		public const string DeviceUpdateTags = (string) "UpdateTags";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='DEV_ENV']"
		[Register ("DEV_ENV")]
		public const string DevEnv = (string) "dev";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='GET']"
		[Register ("GET")]
		public const string Get = (string) "get";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='GET_APPLICATION_CONFIGURATION']"
		[Register ("GET_APPLICATION_CONFIGURATION")]
		public const string GetApplicationConfiguration = (string) "app_conf";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='GET_APPLICATION_TAGS']"
		[Register ("GET_APPLICATION_TAGS")]
		public const string GetApplicationTags = (string) "app_tags";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='GET_DEVICE_MESSAGES']"
		[Register ("GET_DEVICE_MESSAGES")]
		public const string GetDeviceMessages = (string) "messages";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='GET_SERVER_TIME']"
		[Register ("GET_SERVER_TIME")]
		public const string GetServerTime = (string) "time";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='GET_TAGS']"
		[Register ("GET_TAGS")]
		public const string GetTags = (string) "tags";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='INTERSTITIAL']"
		[Register ("INTERSTITIAL")]
		public const string Interstitial = (string) "interstitial";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='KEY_VALUE']"
		[Register ("KEY_VALUE")]
		public const string KeyValue = (string) "key-value";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='PROD_ENV']"
		[Register ("PROD_ENV")]
		public const string ProdEnv = (string) "prod";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='PUSH']"
		[Register ("PUSH")]
		public const string Push = (string) "push";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='PUSH_BUTTON_1']"
		[Register ("PUSH_BUTTON_1")]
		public const string PushButton1 = (string) "button1";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='PUSH_BUTTON_2']"
		[Register ("PUSH_BUTTON_2")]
		public const string PushButton2 = (string) "button2";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='PUSH_BUTTON_3']"
		[Register ("PUSH_BUTTON_3")]
		public const string PushButton3 = (string) "button3";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='PUSH_BUTTON_NOTIFICATION']"
		[Register ("PUSH_BUTTON_NOTIFICATION")]
		public const string PushButtonNotification = (string) "notification";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='QA_ENV']"
		[Register ("QA_ENV")]
		public const string QaEnv = (string) "qa";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='REGISTER_DEVICE']"
		[Register ("REGISTER_DEVICE")]
		public const string RegisterDevice = (string) "register";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='REMOVE']"
		[Register ("REMOVE")]
		public const string Remove = (string) "remove";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='REPORT_APPLICATION_ACTIVE']"
		[Register ("REPORT_APPLICATION_ACTIVE")]
		public const string ReportApplicationActive = (string) "activation";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='REPORT_DEVICE_MESSAGE_ACTION_OPEN']"
		[Register ("REPORT_DEVICE_MESSAGE_ACTION_OPEN")]
		public const string ReportDeviceMessageActionOpen = (string) "rich_open";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='REPORT_DEVICE_PUSH_OPEN']"
		[Register ("REPORT_DEVICE_PUSH_OPEN")]
		public const string ReportDevicePushOpen = (string) "push_open";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='SEGMENT']"
		[Register ("SEGMENT")]
		public const string Segment = (string) "segment";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='SET']"
		[Register ("SET")]
		public const string Set = (string) "set";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.galmeria']/class[@name='Actions_V3']/field[@name='TAG']"
		[Register ("TAG")]
		public const string Tag = (string) "tag";
		/// <summary>
		/// Cached JNI class reference, filled in lazily by FindClass through class_ref; it stays
		/// IntPtr.Zero until first use. The "new" hides the base Java.Lang.Object field so each
		/// bound type keeps its own class handle.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Method ID of the Java no-argument constructor, looked up once and reused by every later
		/// construction of this exact type.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Used by the runtime when a Java instance already exists and needs a managed wrapper;
		/// transfer decides whether this wrapper takes over the JNI reference or leaves it with the
		/// caller.
		/// </summary>
		protected Actions_V3 (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}
		
		/// <summary>
		/// The Register attribute maps this constructor to the Java "()V" constructor so Java-side
		/// creation and managed-side creation meet on the same signature.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public Actions_V3 ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle here means the object is being built around an existing Java
			// instance, so no new Java object may be created.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// A managed subclass needs its own Java peer class, so creation goes by the
				// runtime type; using class_ref here would build a plain Actions_V3 on the Java
				// side and lose the subclass's overrides.
				if (GetType () != typeof (Actions_V3)) {
					// TransferLocalRef hands the local reference to SetHandle, which owns it from
					// here on; it must not be released separately.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"), 
							JniHandleOwnership.TransferLocalRef);
					// Construction is split into Start and Finish so that the handle is registered
					// with the managed object before the Java constructor runs and can call back
					// into managed code.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The lookup is not locked; two threads racing here both get the same method ID,
				// so a repeated write does no harm.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Only reached when the runtime type is exactly Actions_V3, so the cached class
				// and constructor IDs match the object being built.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}
		/// <summary>
		/// Every access goes through FindClass with the cached handle, so the lookup happens on
		/// first use and the cached reference is returned after that.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/Actions_V3", ref java_class_handle);
			}
		}
		
		/// <summary>
		/// ThresholdClass and ThresholdType tell the binding runtime where managed overrides stop
		/// and the Java class takes over for virtual dispatch; both must name this same class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Actions_V3); }
		}
	}
}
