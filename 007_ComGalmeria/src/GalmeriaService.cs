/*
 * Lets C# code call the static members of the Java class com/galmeria/Galmeria through JNI, and
 * also holds a string constant and two constructors. Each bound method and property follows the
 * same path. It gets the class handle through class_ref, looks up its JNI method ID on first use
 * and keeps it in a static IntPtr field, packs any arguments into a stack-allocated JValue array,
 * makes the call, and turns the result into a managed value. Java strings and lists created for
 * arguments are local references, and each method deletes them in its finally block. Returned
 * references are released by passing TransferLocalRef to the converter.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Galmeria {

// Metadata.xml XPath reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']"
[global::Android.Runtime.Register ("com/galmeria/Galmeria", DoNotGenerateAcw=true)]
public partial class GalmeriaService : global::Java.Lang.Object {

	/// <summary>
	/// Mirrors the Java constant DATE_TIME_PATTERN. As a C# const, its text is copied into each
	/// calling assembly at compile time, so a change here reaches callers only when they are
	/// rebuilt. The backslash escapes produce plain apostrophes. The quoted T is therefore a
	/// literal letter in both .NET and Java date patterns, separating the date part from the time
	/// part.
	/// </summary>
	[global::Android.Runtime.Register ("DATE_TIME_PATTERN")]
	public const string DateTimePattern = (string) "yyyy-MM-dd\'T\'HH:mm:ss";
	/// <summary>
	/// Holds the class reference that JNIEnv.FindClass stores here on the first class_ref access.
	/// It stays IntPtr.Zero until then and is shared by every member of this class.
	/// </summary>
	internal static IntPtr java_class_handle;
	/// <summary>
	/// Declared new so that members here resolve com/galmeria/Galmeria rather than the base type's
	/// class. Passing java_class_handle by ref lets FindClass do the lookup once and hand back the
	/// stored handle on later calls.
	/// </summary>
	internal new static IntPtr class_ref {
		get {
			return JNIEnv.FindClass ("com/galmeria/Galmeria", ref java_class_handle);
		}
	}

	/// <summary>
	/// Used when a Java object already exists and needs a managed wrapper. The transfer value tells
	/// the base class whether to take over the incoming reference or leave it with the caller.
	/// </summary>
	protected GalmeriaService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	/// <summary>
	/// Gives the base Java.Lang.Object machinery the Java class this binding stands for, so it
	/// works against com/galmeria/Galmeria instead of java/lang/Object.
	/// </summary>
	protected override IntPtr ThresholdClass {
		get { return class_ref; }
	}

	/// <summary>
	/// Paired with ThresholdClass, this names the managed type that matches that Java class, which
	/// lets the runtime tell an instance of GalmeriaService itself from one of a managed subclass.
	/// </summary>
	protected override global::System.Type ThresholdType {
		get { return typeof (GalmeriaService); }
	}

	/// <summary>
	/// JNI ID of the no-argument constructor. It is resolved on the first plain construction and
	/// reused afterwards; subclass construction never reads it.
	/// </summary>
	static IntPtr id_ctor;
	// Metadata.xml XPath constructor reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/constructor[@name='Galmeria' and count(parameter)=0]"
	[global::Android.Runtime.Register (".ctor", "()V", "")]
	public GalmeriaService () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// A nonzero Handle means a Java object is already attached to this managed instance.
		// Creating another one would leave two Java objects for one wrapper.
		if (Handle != IntPtr.Zero)
			return;

		try {
			// A managed subclass needs an instance of its own Java type. The class is therefore
			// taken from GetType() and the constructor from the signature string, instead of the
			// cached id_ctor, which belongs to com/galmeria/Galmeria.
			if (GetType () != typeof (GalmeriaService)) {
				// Creation is split in two. StartCreateInstance allocates the Java object and
				// SetHandle takes over its local reference, so the handle is recorded before any
				// Java constructor code runs.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor on the object just allocated. Without this
				// step the Java object would be allocated but never constructed.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				// Returning here stops the plain-class path below from creating a second Java
				// object for the same instance.
				return;
			}

			// Plain GalmeriaService: call the Java no-argument constructor by its cached method ID.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// Same allocate-then-construct sequence as the subclass path, but addressed by
			// class_ref and the cached id_ctor.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		} finally {
		}
	}

	/// <summary>
	/// JNI method ID for getGalmeriaAppID; IntPtr.Zero marks it as not yet looked up. Each id_
	/// field below plays the same role for its own Java method.
	/// </summary>
	static IntPtr id_getGalmeriaAppID;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getGalmeriaAppID' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getGalmeriaAppID", "()Ljava/lang/String;", "GetGetGalmeriaAppIDHandler")]
	public static unsafe string GalmeriaAppID {
		get {
			// Looks the ID up only on the first read; later reads go straight to the call. A JNI
			// method ID stays valid while its class is loaded, so it is never refreshed.
			if (id_getGalmeriaAppID == IntPtr.Zero)
				id_getGalmeriaAppID = JNIEnv.GetStaticMethodID (class_ref, "getGalmeriaAppID", "()Ljava/lang/String;");
			try {
				// The call returns a local reference to a java.lang.String. Because of
				// TransferLocalRef, GetString builds the managed string and releases that
				// reference, so the finally block has nothing to clean up.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getGalmeriaAppID), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getBadgeEnableValue, whose signature ()Z returns a Java boolean.
	/// </summary>
	static IntPtr id_getBadgeEnableValue;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getBadgeEnableValue' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getBadgeEnableValue", "()Z", "GetGetBadgeEnableValueHandler")]
	public static unsafe bool BadgeEnableValue {
		get {
			if (id_getBadgeEnableValue == IntPtr.Zero)
				id_getBadgeEnableValue = JNIEnv.GetStaticMethodID (class_ref, "getBadgeEnableValue", "()Z");
			try {
				// A primitive boolean comes back by value, so unlike the string getters there is
				// no reference to convert or release.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getBadgeEnableValue);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceAlias, a String-returning getter handled like GalmeriaAppID.
	/// </summary>
	static IntPtr id_getDeviceAlias;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceAlias' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceAlias", "()Ljava/lang/String;", "GetGetDeviceAliasHandler")]
	public static unsafe string DeviceAlias {
		get {
			if (id_getDeviceAlias == IntPtr.Zero)
				id_getDeviceAlias = JNIEnv.GetStaticMethodID (class_ref, "getDeviceAlias", "()Ljava/lang/String;");
			try {
				// Nothing in this wrapper stores the alias. Each read calls Java again, so two
				// reads can return different text if the Java-side value changes in between.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceAlias), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceCountry, kept apart from the other device getters because each Java method
	/// has its own JNI ID.
	/// </summary>
	static IntPtr id_getDeviceCountry;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceCountry' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceCountry", "()Ljava/lang/String;", "GetGetDeviceCountryHandler")]
	public static unsafe string DeviceCountry {
		get {
			if (id_getDeviceCountry == IntPtr.Zero)
				id_getDeviceCountry = JNIEnv.GetStaticMethodID (class_ref, "getDeviceCountry", "()Ljava/lang/String;");
			try {
				// Same string path as GalmeriaAppID: call, convert to a managed string, and
				// release the local reference through TransferLocalRef.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceCountry), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceDensity.
	/// </summary>
	static IntPtr id_getDeviceDensity;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceDensity' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceDensity", "()Ljava/lang/String;", "GetGetDeviceDensityHandler")]
	public static unsafe string DeviceDensity {
		get {
			if (id_getDeviceDensity == IntPtr.Zero)
				id_getDeviceDensity = JNIEnv.GetStaticMethodID (class_ref, "getDeviceDensity", "()Ljava/lang/String;");
			try {
				// The density comes back as a Java String, not a number, so callers that need a
				// numeric value must parse it themselves.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceDensity), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceLocale.
	/// </summary>
	static IntPtr id_getDeviceLocale;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceLocale' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceLocale", "()Ljava/lang/String;", "GetGetDeviceLocaleHandler")]
	public static unsafe string DeviceLocale {
		get {
			if (id_getDeviceLocale == IntPtr.Zero)
				id_getDeviceLocale = JNIEnv.GetStaticMethodID (class_ref, "getDeviceLocale", "()Ljava/lang/String;");
			try {
				// The locale arrives as plain text; this wrapper does not turn it into a
				// CultureInfo or a Java Locale object.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceLocale), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceOsName, cached separately from getDeviceOsNumber because the two are
	/// distinct Java methods.
	/// </summary>
	static IntPtr id_getDeviceOsName;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceOsName' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceOsName", "()Ljava/lang/String;", "GetGetDeviceOsNameHandler")]
	public static unsafe string DeviceOsName {
		get {
			if (id_getDeviceOsName == IntPtr.Zero)
				id_getDeviceOsName = JNIEnv.GetStaticMethodID (class_ref, "getDeviceOsName", "()Ljava/lang/String;");
			try {
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceOsName), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceOsNumber.
	/// </summary>
	static IntPtr id_getDeviceOsNumber;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceOsNumber' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceOsNumber", "()Ljava/lang/String;", "GetGetDeviceOsNumberHandler")]
	public static unsafe string DeviceOsNumber {
		get {
			if (id_getDeviceOsNumber == IntPtr.Zero)
				id_getDeviceOsNumber = JNIEnv.GetStaticMethodID (class_ref, "getDeviceOsNumber", "()Ljava/lang/String;");
			try {
				// The signature ()Ljava/lang/String; makes the OS number text rather than an int,
				// so comparing versions numerically needs parsing first.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceOsNumber), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDevicePlatform.
	/// </summary>
	static IntPtr id_getDevicePlatform;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDevicePlatform' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDevicePlatform", "()Ljava/lang/String;", "GetGetDevicePlatformHandler")]
	public static unsafe string DevicePlatform {
		get {
			if (id_getDevicePlatform == IntPtr.Zero)
				id_getDevicePlatform = JNIEnv.GetStaticMethodID (class_ref, "getDevicePlatform", "()Ljava/lang/String;");
			try {
				// Returns a fresh managed string on each read, converted from the Java String and
				// released through TransferLocalRef.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDevicePlatform), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceResolution.
	/// </summary>
	static IntPtr id_getDeviceResolution;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceResolution' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceResolution", "()Ljava/lang/String;", "GetGetDeviceResolutionHandler")]
	public static unsafe string DeviceResolution {
		get {
			if (id_getDeviceResolution == IntPtr.Zero)
				id_getDeviceResolution = JNIEnv.GetStaticMethodID (class_ref, "getDeviceResolution", "()Ljava/lang/String;");
			try {
				// The resolution is one string; any split into width and height is left to the
				// caller.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceResolution), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceSdkVersion.
	/// </summary>
	static IntPtr id_getDeviceSdkVersion;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceSdkVersion' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceSdkVersion", "()Ljava/lang/String;", "GetGetDeviceSdkVersionHandler")]
	public static unsafe string DeviceSdkVersion {
		get {
			if (id_getDeviceSdkVersion == IntPtr.Zero)
				id_getDeviceSdkVersion = JNIEnv.GetStaticMethodID (class_ref, "getDeviceSdkVersion", "()Ljava/lang/String;");
			try {
				// This value is also a string, because the JNI signature, not the meaning of the
				// value, decides the managed type.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceSdkVersion), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getDeviceTags. Its signature promises a java.util.ArrayList.
	/// </summary>
	static IntPtr id_getDeviceTags;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getDeviceTags' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getDeviceTags", "()Ljava/util/ArrayList;", "GetGetDeviceTagsHandler")]
	public static unsafe global::System.Collections.Generic.IList<string> DeviceTags {
		get {
			if (id_getDeviceTags == IntPtr.Zero)
				id_getDeviceTags = JNIEnv.GetStaticMethodID (class_ref, "getDeviceTags", "()Ljava/util/ArrayList;");
			try {
				// FromJniHandle takes over the returned ArrayList reference and exposes it as
				// IList<string>. A JNI signature carries no generic element type, so string is
				// chosen on the managed side.
				return JavaList<string>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceTags), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getFeedbackEnableValue.
	/// </summary>
	static IntPtr id_getFeedbackEnableValue;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getFeedbackEnableValue' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getFeedbackEnableValue", "()Z", "GetGetFeedbackEnableValueHandler")]
	public static unsafe bool FeedbackEnableValue {
		get {
			if (id_getFeedbackEnableValue == IntPtr.Zero)
				id_getFeedbackEnableValue = JNIEnv.GetStaticMethodID (class_ref, "getFeedbackEnableValue", "()Z");
			try {
				// A primitive Java boolean is returned by value, as in BadgeEnableValue.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getFeedbackEnableValue);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getHardwareType.
	/// </summary>
	static IntPtr id_getHardwareType;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getHardwareType' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getHardwareType", "()Ljava/lang/String;", "GetGetHardwareTypeHandler")]
	public static unsafe string HardwareType {
		get {
			if (id_getHardwareType == IntPtr.Zero)
				id_getHardwareType = JNIEnv.GetStaticMethodID (class_ref, "getHardwareType", "()Ljava/lang/String;");
			try {
				// Same string conversion and reference release as the other String getters.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getHardwareType), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getInAppPayment, whose signature ()F returns a 32-bit Java float.
	/// </summary>
	static IntPtr id_getInAppPayment;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getInAppPayment' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getInAppPayment", "()F", "GetGetInAppPaymentHandler")]
	public static unsafe float InAppPayment {
		get {
			if (id_getInAppPayment == IntPtr.Zero)
				id_getInAppPayment = JNIEnv.GetStaticMethodID (class_ref, "getInAppPayment", "()F");
			try {
				// The float is read by value. A Java value of 19.99f arrives as the nearest float,
				// 19.9899998, not as an exact decimal.
				return JNIEnv.CallStaticFloatMethod  (class_ref, id_getInAppPayment);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getInboxEnableValue.
	/// </summary>
	static IntPtr id_getInboxEnableValue;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getInboxEnableValue' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getInboxEnableValue", "()Z", "GetGetInboxEnableValueHandler")]
	public static unsafe bool InboxEnableValue {
		get {
			if (id_getInboxEnableValue == IntPtr.Zero)
				id_getInboxEnableValue = JNIEnv.GetStaticMethodID (class_ref, "getInboxEnableValue", "()Z");
			try {
				// A boolean by value; nothing to release.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getInboxEnableValue);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getInboxMessages, another ArrayList-returning method.
	/// </summary>
	static IntPtr id_getInboxMessages;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getInboxMessages' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getInboxMessages", "()Ljava/util/ArrayList;", "GetGetInboxMessagesHandler")]
	public static unsafe global::System.Collections.Generic.IList<global::Com.Galmeria.Inbox.Message> InboxMessages {
		get {
			if (id_getInboxMessages == IntPtr.Zero)
				id_getInboxMessages = JNIEnv.GetStaticMethodID (class_ref, "getInboxMessages", "()Ljava/util/ArrayList;");
			try {
				// Same list conversion as DeviceTags, but typed as Com.Galmeria.Inbox.Message, so
				// each element is exposed through that binding type.
				return JavaList<global::Com.Galmeria.Inbox.Message>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInboxMessages), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for isCustomInboxEnabled; the Java name starts with is, which the managed property name
	/// keeps.
	/// </summary>
	static IntPtr id_isCustomInboxEnabled;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='isCustomInboxEnabled' and count(parameter)=0]"
	[global::Android.Runtime.Register ("isCustomInboxEnabled", "()Z", "GetIsCustomInboxEnabledHandler")]
	public static unsafe bool IsCustomInboxEnabled {
		get {
			if (id_isCustomInboxEnabled == IntPtr.Zero)
				id_isCustomInboxEnabled = JNIEnv.GetStaticMethodID (class_ref, "isCustomInboxEnabled", "()Z");
			try {
				// Returns the Java boolean directly.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isCustomInboxEnabled);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for isReady.
	/// </summary>
	static IntPtr id_isReady;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='isReady' and count(parameter)=0]"
	[global::Android.Runtime.Register ("isReady", "()Z", "GetIsReadyHandler")]
	public static unsafe bool IsReady {
		get {
			if (id_isReady == IntPtr.Zero)
				id_isReady = JNIEnv.GetStaticMethodID (class_ref, "isReady", "()Z");
			try {
				// Each read asks Java afresh, so polling this property reflects the current
				// Java-side state rather than a value captured earlier.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isReady);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getNumProductPurchased, which returns a boxed java.lang.Integer rather than a
	/// primitive int.
	/// </summary>
	static IntPtr id_getNumProductPurchased;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getNumProductPurchased' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getNumProductPurchased", "()Ljava/lang/Integer;", "GetGetNumProductPurchasedHandler")]
	public static unsafe global::Java.Lang.Integer NumProductPurchased {
		get {
			if (id_getNumProductPurchased == IntPtr.Zero)
				id_getNumProductPurchased = JNIEnv.GetStaticMethodID (class_ref, "getNumProductPurchased", "()Ljava/lang/Integer;");
			try {
				// GetObject wraps the returned Integer in a managed Java.Lang.Integer and releases
				// the local reference. The value stays an object, so callers read the number
				// through that wrapper.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getNumProductPurchased), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getPushEnableValue.
	/// </summary>
	static IntPtr id_getPushEnableValue;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getPushEnableValue' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getPushEnableValue", "()Z", "GetGetPushEnableValueHandler")]
	public static unsafe bool PushEnableValue {
		get {
			if (id_getPushEnableValue == IntPtr.Zero)
				id_getPushEnableValue = JNIEnv.GetStaticMethodID (class_ref, "getPushEnableValue", "()Z");
			try {
				// A boolean by value, as in the other EnableValue getters.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getPushEnableValue);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getReadMessages, with signature ()I.
	/// </summary>
	static IntPtr id_getReadMessages;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getReadMessages' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getReadMessages", "()I", "GetGetReadMessagesHandler")]
	public static unsafe int ReadMessages {
		get {
			if (id_getReadMessages == IntPtr.Zero)
				id_getReadMessages = JNIEnv.GetStaticMethodID (class_ref, "getReadMessages", "()I");
			try {
				return JNIEnv.CallStaticIntMethod  (class_ref, id_getReadMessages);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getSoundEnableValue.
	/// </summary>
	static IntPtr id_getSoundEnableValue;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getSoundEnableValue' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getSoundEnableValue", "()Z", "GetGetSoundEnableValueHandler")]
	public static unsafe bool SoundEnableValue {
		get {
			if (id_getSoundEnableValue == IntPtr.Zero)
				id_getSoundEnableValue = JNIEnv.GetStaticMethodID (class_ref, "getSoundEnableValue", "()Z");
			try {
				// Returns the Java boolean as it is at the moment of the call.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getSoundEnableValue);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getTagList. It is a different Java method from getDeviceTags with its own cached ID,
	/// though it is converted the same way.
	/// </summary>
	static IntPtr id_getTagList;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getTagList' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getTagList", "()Ljava/util/ArrayList;", "GetGetTagListHandler")]
	public static unsafe global::System.Collections.Generic.IList<string> TagList {
		get {
			if (id_getTagList == IntPtr.Zero)
				id_getTagList = JNIEnv.GetStaticMethodID (class_ref, "getTagList", "()Ljava/util/ArrayList;");
			try {
				// The returned ArrayList becomes an IList<string>, and its local reference is
				// taken over by FromJniHandle.
				return JavaList<string>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getTagList), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// ID for getUnreadMessages.
	/// </summary>
	static IntPtr id_getUnreadMessages;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getUnreadMessages' and count(parameter)=0]"
	[global::Android.Runtime.Register ("getUnreadMessages", "()I", "GetGetUnreadMessagesHandler")]
	public static unsafe int UnreadMessages {
		get {
			if (id_getUnreadMessages == IntPtr.Zero)
				id_getUnreadMessages = JNIEnv.GetStaticMethodID (class_ref, "getUnreadMessages", "()I");
			try {
				// A 32-bit int by value, like ReadMessages.
				return JNIEnv.CallStaticIntMethod  (class_ref, id_getUnreadMessages);
			} finally {
			}
		}
	}

	/// <summary>
	/// The field name spells out the parameter types of the JNI signature it caches.
	/// </summary>
	static IntPtr id_OptOut_Lcom_galmeria_Galmeria_OptOutValues_Z;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='OptOut' and count(parameter)=2 and parameter[1][@type='Galmeria.OptOutValues'] and parameter[2][@type='boolean']]"
	[global::Android.Runtime.Register ("OptOut", "(Lcom/galmeria/Galmeria$OptOutValues;Z)V", "")]
	public static unsafe void OptOut (global::Com.Galmeria.GalmeriaService.OptOutValues p0, bool p1)
	{
		if (id_OptOut_Lcom_galmeria_Galmeria_OptOutValues_Z == IntPtr.Zero)
			id_OptOut_Lcom_galmeria_Galmeria_OptOutValues_Z = JNIEnv.GetStaticMethodID (class_ref, "OptOut", "(Lcom/galmeria/Galmeria$OptOutValues;Z)V");
		try {
			// Two slots, one per Java parameter, in signature order. stackalloc keeps the array on
			// the stack, so it is gone when the method returns.
			JValue* __args = stackalloc JValue [2];
			// The enum value is passed by its existing Java handle. No new local reference is
			// created, so the finally block has nothing to release.
			__args [0] = new JValue (p0);
			// The bool travels as a JNI boolean, matching the Z in the signature.
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_OptOut_Lcom_galmeria_Galmeria_OptOutValues_Z, __args);
		} finally {
		}
	}

	/// <summary>
	/// ID for SetQuietTime, which takes three Java Strings.
	/// </summary>
	static IntPtr id_SetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='SetQuietTime' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
	[global::Android.Runtime.Register ("SetQuietTime", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
	public static unsafe void SetQuietTime (string p0, string p1, string p2)
	{
		if (id_SetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
			id_SetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "SetQuietTime", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
		// Each managed string becomes a new Java string. This method owns its local reference
		// until the finally block deletes it.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		IntPtr native_p1 = JNIEnv.NewString (p1);
		IntPtr native_p2 = JNIEnv.NewString (p2);
		try {
			// Slots follow the order of the three String parameters in the signature. Swapping
			// them would hand the values to the wrong Java parameters.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_SetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args);
		} finally {
			// The three local references are deleted even when the call throws. This keeps
			// repeated calls from filling the JNI local reference table, which is limited in size.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}

	/// <summary>
	/// Each Setup overload keeps its own ID field. JNI identifies a method by name plus signature,
	/// and these three overloads share a name.
	/// </summary>
	static IntPtr id_Setup_Landroid_content_Context_Lcom_galmeria_Configuration_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='Setup' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='Configuration']]"
	[global::Android.Runtime.Register ("Setup", "(Landroid/content/Context;Lcom/galmeria/Configuration;)V", "")]
	public static unsafe void Setup (global::Android.Content.Context p0, global::Com.Galmeria.Configuration p1)
	{
		if (id_Setup_Landroid_content_Context_Lcom_galmeria_Configuration_ == IntPtr.Zero)
			id_Setup_Landroid_content_Context_Lcom_galmeria_Configuration_ = JNIEnv.GetStaticMethodID (class_ref, "Setup", "(Landroid/content/Context;Lcom/galmeria/Configuration;)V");
		try {
			JValue* __args = stackalloc JValue [2];
			// Context and Configuration are passed by their existing handles, so this overload
			// creates no references of its own to clean up.
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_Setup_Landroid_content_Context_Lcom_galmeria_Configuration_, __args);
		} finally {
		}
	}

	/// <summary>
	/// ID for the five-parameter Setup: three Strings, a boolean and a Configuration.
	/// </summary>
	static IntPtr id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='Setup' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='boolean'] and parameter[5][@type='Configuration']]"
	[global::Android.Runtime.Register ("Setup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/galmeria/Configuration;)V", "")]
	public static unsafe void Setup (string p0, string p1, string p2, bool p3, global::Com.Galmeria.Configuration p4)
	{
		if (id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_ == IntPtr.Zero)
			id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_ = JNIEnv.GetStaticMethodID (class_ref, "Setup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/galmeria/Configuration;)V");
		// Only the three strings get new local references; the bool and the Configuration go in
		// directly.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		IntPtr native_p1 = JNIEnv.NewString (p1);
		IntPtr native_p2 = JNIEnv.NewString (p2);
		try {
			JValue* __args = stackalloc JValue [5];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			// Slot four carries the boolean, matching the Z between the Strings and the
			// Configuration in the signature.
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}

	/// <summary>
	/// ID for the longest Setup overload: the five-parameter form plus a GalmeriaObserver at the
	/// end.
	/// </summary>
	static IntPtr id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_Lcom_galmeria_GalmeriaObserver_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='Setup' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='boolean'] and parameter[5][@type='Configuration'] and parameter[6][@type='GalmeriaObserver']]"
	[global::Android.Runtime.Register ("Setup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/galmeria/Configuration;Lcom/galmeria/GalmeriaObserver;)V", "")]
	public static unsafe void Setup (string p0, string p1, string p2, bool p3, global::Com.Galmeria.Configuration p4, global::Com.Galmeria.GalmeriaObserver p5)
	{
		if (id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_Lcom_galmeria_GalmeriaObserver_ == IntPtr.Zero)
			id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_Lcom_galmeria_GalmeriaObserver_ = JNIEnv.GetStaticMethodID (class_ref, "Setup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/galmeria/Configuration;Lcom/galmeria/GalmeriaObserver;)V");
		IntPtr native_p0 = JNIEnv.NewString (p0);
		IntPtr native_p1 = JNIEnv.NewString (p1);
		IntPtr native_p2 = JNIEnv.NewString (p2);
		try {
			// Six slots, one for each Java parameter in signature order.
			JValue* __args = stackalloc JValue [6];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			// The observer is passed by its handle, like the Configuration before it.
			__args [5] = new JValue (p5);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_Setup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_galmeria_Configuration_Lcom_galmeria_GalmeriaObserver_, __args);
		} finally {
			// The same three string references are deleted, whatever the call did.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}

	/// <summary>
	/// ID for ShowFeedback.
	/// </summary>
	static IntPtr id_ShowFeedback;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='ShowFeedback' and count(parameter)=0]"
	[global::Android.Runtime.Register ("ShowFeedback", "()V", "")]
	public static unsafe void ShowFeedback ()
	{
		if (id_ShowFeedback == IntPtr.Zero)
			id_ShowFeedback = JNIEnv.GetStaticMethodID (class_ref, "ShowFeedback", "()V");
		try {
			// Takes no arguments, so the call uses the form of CallStaticVoidMethod without a
			// JValue array.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_ShowFeedback);
		} finally {
		}
	}

	/// <summary>
	/// ID for ShowInbox.
	/// </summary>
	static IntPtr id_ShowInbox;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='ShowInbox' and count(parameter)=0]"
	[global::Android.Runtime.Register ("ShowInbox", "()V", "")]
	public static unsafe void ShowInbox ()
	{
		if (id_ShowInbox == IntPtr.Zero)
			id_ShowInbox = JNIEnv.GetStaticMethodID (class_ref, "ShowInbox", "()V");
		try {
			// Static no-argument call; the binding keeps no state around it.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_ShowInbox);
		} finally {
		}
	}

	/// <summary>
	/// ID for addCustomFieldToRegistration.
	/// </summary>
	static IntPtr id_addCustomFieldToRegistration_Ljava_lang_String_Ljava_lang_Object_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='addCustomFieldToRegistration' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
	[global::Android.Runtime.Register ("addCustomFieldToRegistration", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
	public static unsafe void AddCustomFieldToRegistration (string p0, global::Java.Lang.Object p1)
	{
		if (id_addCustomFieldToRegistration_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
			id_addCustomFieldToRegistration_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetStaticMethodID (class_ref, "addCustomFieldToRegistration", "(Ljava/lang/String;Ljava/lang/Object;)V");
		// p1 is already a Java.Lang.Object, so only the string p0 needs a new Java string and a
		// matching delete.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addCustomFieldToRegistration_Ljava_lang_String_Ljava_lang_Object_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	static IntPtr id_addTagsToDevice_Ljava_util_ArrayList_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='addTagsToDevice' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList']]"
	[global::Android.Runtime.Register ("addTagsToDevice", "(Ljava/util/ArrayList;)V", "")]
	public static unsafe void AddTagsToDevice (global::System.Collections.Generic.IList<string> p0)
	{
		if (id_addTagsToDevice_Ljava_util_ArrayList_ == IntPtr.Zero)
			id_addTagsToDevice_Ljava_util_ArrayList_ = JNIEnv.GetStaticMethodID (class_ref, "addTagsToDevice", "(Ljava/util/ArrayList;)V");
		// ToLocalJniHandle returns a local reference to a Java list holding the entries of p0.
		// This method owns that reference and deletes it in finally after the call.
		IntPtr native_p0 = JavaList<string>.ToLocalJniHandle (p0);
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addTagsToDevice_Ljava_util_ArrayList_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for cleanAliasCache.
	/// </summary>
	static IntPtr id_cleanAliasCache;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='cleanAliasCache' and count(parameter)=0]"
	[global::Android.Runtime.Register ("cleanAliasCache", "()Z", "")]
	public static unsafe bool CleanAliasCache ()
	{
		if (id_cleanAliasCache == IntPtr.Zero)
			id_cleanAliasCache = JNIEnv.GetStaticMethodID (class_ref, "cleanAliasCache", "()Z");
		try {
			// Returns the Java boolean result directly, with no reference to release.
			return JNIEnv.CallStaticBooleanMethod  (class_ref, id_cleanAliasCache);
		} finally {
		}
	}

	/// <summary>
	/// ID for cleanTagCache.
	/// </summary>
	static IntPtr id_cleanTagCache;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='cleanTagCache' and count(parameter)=0]"
	[global::Android.Runtime.Register ("cleanTagCache", "()Z", "")]
	public static unsafe bool CleanTagCache ()
	{
		if (id_cleanTagCache == IntPtr.Zero)
			id_cleanTagCache = JNIEnv.GetStaticMethodID (class_ref, "cleanTagCache", "()Z");
		try {
			// The boolean result of the Java method is passed back unchanged.
			return JNIEnv.CallStaticBooleanMethod  (class_ref, id_cleanTagCache);
		} finally {
		}
	}

	/// <summary>
	/// ID for deleteMessage. In its signature (J)Z, J is a 64-bit Java long.
	/// </summary>
	static IntPtr id_deleteMessage_J;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='deleteMessage' and count(parameter)=1 and parameter[1][@type='long']]"
	[global::Android.Runtime.Register ("deleteMessage", "(J)Z", "")]
	public static unsafe bool DeleteMessage (long p0)
	{
		if (id_deleteMessage_J == IntPtr.Zero)
			id_deleteMessage_J = JNIEnv.GetStaticMethodID (class_ref, "deleteMessage", "(J)Z");
		try {
			JValue* __args = stackalloc JValue [1];
			// A C# long maps one-to-one onto the Java long, so all 64 bits of p0 pass through
			// unchanged.
			__args [0] = new JValue (p0);
			return JNIEnv.CallStaticBooleanMethod  (class_ref, id_deleteMessage_J, __args);
		} finally {
		}
	}

	/// <summary>
	/// ID for getCustomFieldsValues, which takes an ArrayList and returns an Object array.
	/// </summary>
	static IntPtr id_getCustomFieldsValues_Ljava_util_ArrayList_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getCustomFieldsValues' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList']]"
	[global::Android.Runtime.Register ("getCustomFieldsValues", "(Ljava/util/ArrayList;)[Ljava/lang/Object;", "")]
	public static unsafe global::Java.Lang.Object[] GetCustomFieldsValues (global::System.Collections.Generic.IList<string> p0)
	{
		if (id_getCustomFieldsValues_Ljava_util_ArrayList_ == IntPtr.Zero)
			id_getCustomFieldsValues_Ljava_util_ArrayList_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomFieldsValues", "(Ljava/util/ArrayList;)[Ljava/lang/Object;");
		// The managed list becomes a local Java list reference, deleted in finally.
		IntPtr native_p0 = JavaList<string>.ToLocalJniHandle (p0);
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// GetArray turns the returned Java Object[] into a managed Java.Lang.Object[] and,
			// with TransferLocalRef, releases the returned reference. The input list reference is
			// deleted separately.
			return (global::Java.Lang.Object[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCustomFieldsValues_Ljava_util_ArrayList_, __args), JniHandleOwnership.TransferLocalRef, typeof (global::Java.Lang.Object));
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for getMessageByID, which takes a Java long.
	/// </summary>
	static IntPtr id_getMessageByID_J;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='getMessageByID' and count(parameter)=1 and parameter[1][@type='long']]"
	[global::Android.Runtime.Register ("getMessageByID", "(J)Lcom/galmeria/inbox/Message;", "")]
	public static unsafe global::Com.Galmeria.Inbox.Message GetMessageByID (long p0)
	{
		if (id_getMessageByID_J == IntPtr.Zero)
			id_getMessageByID_J = JNIEnv.GetStaticMethodID (class_ref, "getMessageByID", "(J)Lcom/galmeria/inbox/Message;");
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// GetObject wraps the returned reference in a Com.Galmeria.Inbox.Message and releases
			// the local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Galmeria.Inbox.Message> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getMessageByID_J, __args), JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

	/// <summary>
	/// Float overload, bound to (F)V. C# picks the overload by argument type:
	/// IncreaseInAppPayment(2.5f) uses this ID, while IncreaseInAppPayment("2.5") uses the string
	/// overload below, which has its own ID.
	/// </summary>
	static IntPtr id_increaseInAppPayment_F;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='increaseInAppPayment' and count(parameter)=1 and parameter[1][@type='float']]"
	[global::Android.Runtime.Register ("increaseInAppPayment", "(F)V", "")]
	public static unsafe void IncreaseInAppPayment (float p0)
	{
		if (id_increaseInAppPayment_F == IntPtr.Zero)
			id_increaseInAppPayment_F = JNIEnv.GetStaticMethodID (class_ref, "increaseInAppPayment", "(F)V");
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_increaseInAppPayment_F, __args);
		} finally {
		}
	}

	/// <summary>
	/// String overload of increaseInAppPayment, with its own cached ID.
	/// </summary>
	static IntPtr id_increaseInAppPayment_Ljava_lang_String_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='increaseInAppPayment' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
	[global::Android.Runtime.Register ("increaseInAppPayment", "(Ljava/lang/String;)V", "")]
	public static unsafe void IncreaseInAppPayment (string p0)
	{
		if (id_increaseInAppPayment_Ljava_lang_String_ == IntPtr.Zero)
			id_increaseInAppPayment_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "increaseInAppPayment", "(Ljava/lang/String;)V");
		// The string becomes a Java string whose local reference is deleted in finally.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_increaseInAppPayment_Ljava_lang_String_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// Int overload, bound to (I)V. IncreaseNumProductPurchased(3) lands here, while
	/// IncreaseNumProductPurchased("3") goes to the string overload below.
	/// </summary>
	static IntPtr id_increaseNumProductPurchased_I;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='increaseNumProductPurchased' and count(parameter)=1 and parameter[1][@type='int']]"
	[global::Android.Runtime.Register ("increaseNumProductPurchased", "(I)V", "")]
	public static unsafe void IncreaseNumProductPurchased (int p0)
	{
		if (id_increaseNumProductPurchased_I == IntPtr.Zero)
			id_increaseNumProductPurchased_I = JNIEnv.GetStaticMethodID (class_ref, "increaseNumProductPurchased", "(I)V");
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_increaseNumProductPurchased_I, __args);
		} finally {
		}
	}

	/// <summary>
	/// String overload of increaseNumProductPurchased.
	/// </summary>
	static IntPtr id_increaseNumProductPurchased_Ljava_lang_String_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='increaseNumProductPurchased' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
	[global::Android.Runtime.Register ("increaseNumProductPurchased", "(Ljava/lang/String;)V", "")]
	public static unsafe void IncreaseNumProductPurchased (string p0)
	{
		if (id_increaseNumProductPurchased_Ljava_lang_String_ == IntPtr.Zero)
			id_increaseNumProductPurchased_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "increaseNumProductPurchased", "(Ljava/lang/String;)V");
		// Creates a Java string for p0, released in the finally block.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_increaseNumProductPurchased_Ljava_lang_String_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for onStart.
	/// </summary>
	static IntPtr id_onStart;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='onStart' and count(parameter)=0]"
	[global::Android.Runtime.Register ("onStart", "()V", "")]
	public static unsafe void OnStart ()
	{
		if (id_onStart == IntPtr.Zero)
			id_onStart = JNIEnv.GetStaticMethodID (class_ref, "onStart", "()V");
		try {
			// Static call with no arguments; nothing is passed or returned.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onStart);
		} finally {
		}
	}

	/// <summary>
	/// ID for onStop.
	/// </summary>
	static IntPtr id_onStop;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='onStop' and count(parameter)=0]"
	[global::Android.Runtime.Register ("onStop", "()V", "")]
	public static unsafe void OnStop ()
	{
		if (id_onStop == IntPtr.Zero)
			id_onStop = JNIEnv.GetStaticMethodID (class_ref, "onStop", "()V");
		try {
			// Like OnStart, a bare static call on the class.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onStop);
		} finally {
		}
	}

	/// <summary>
	/// ID for openGalmeriaMessage.
	/// </summary>
	static IntPtr id_openGalmeriaMessage_Lcom_galmeria_inbox_Message_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='openGalmeriaMessage' and count(parameter)=1 and parameter[1][@type='Message']]"
	[global::Android.Runtime.Register ("openGalmeriaMessage", "(Lcom/galmeria/inbox/Message;)V", "")]
	public static unsafe void OpenGalmeriaMessage (global::Com.Galmeria.Inbox.Message p0)
	{
		if (id_openGalmeriaMessage_Lcom_galmeria_inbox_Message_ == IntPtr.Zero)
			id_openGalmeriaMessage_Lcom_galmeria_inbox_Message_ = JNIEnv.GetStaticMethodID (class_ref, "openGalmeriaMessage", "(Lcom/galmeria/inbox/Message;)V");
		try {
			JValue* __args = stackalloc JValue [1];
			// The Message is passed by its Java handle, for example one obtained from
			// GetMessageByID or InboxMessages.
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_openGalmeriaMessage_Lcom_galmeria_inbox_Message_, __args);
		} finally {
		}
	}

	/// <summary>
	/// ID for parseExtraFields, which returns a Java String array.
	/// </summary>
	static IntPtr id_parseExtraFields_Landroid_os_Bundle_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='parseExtraFields' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
	[global::Android.Runtime.Register ("parseExtraFields", "(Landroid/os/Bundle;)[Ljava/lang/String;", "")]
	public static unsafe string[] ParseExtraFields (global::Android.OS.Bundle p0)
	{
		if (id_parseExtraFields_Landroid_os_Bundle_ == IntPtr.Zero)
			id_parseExtraFields_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "parseExtraFields", "(Landroid/os/Bundle;)[Ljava/lang/String;");
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The Bundle goes in by handle. GetArray turns the returned String[] into a managed
			// string[] and releases its local reference.
			return (string[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_parseExtraFields_Landroid_os_Bundle_, __args), JniHandleOwnership.TransferLocalRef, typeof (string));
		} finally {
		}
	}

	/// <summary>
	/// ID for removeDeviceAlias.
	/// </summary>
	static IntPtr id_removeDeviceAlias;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='removeDeviceAlias' and count(parameter)=0]"
	[global::Android.Runtime.Register ("removeDeviceAlias", "()Z", "")]
	public static unsafe bool RemoveDeviceAlias ()
	{
		if (id_removeDeviceAlias == IntPtr.Zero)
			id_removeDeviceAlias = JNIEnv.GetStaticMethodID (class_ref, "removeDeviceAlias", "()Z");
		try {
			// The Java boolean result is returned as is.
			return JNIEnv.CallStaticBooleanMethod  (class_ref, id_removeDeviceAlias);
		} finally {
		}
	}

	/// <summary>
	/// ID for removeTagsFromDevice.
	/// </summary>
	static IntPtr id_removeTagsFromDevice_Ljava_util_ArrayList_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='removeTagsFromDevice' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList']]"
	[global::Android.Runtime.Register ("removeTagsFromDevice", "(Ljava/util/ArrayList;)V", "")]
	public static unsafe void RemoveTagsFromDevice (global::System.Collections.Generic.IList<string> p0)
	{
		if (id_removeTagsFromDevice_Ljava_util_ArrayList_ == IntPtr.Zero)
			id_removeTagsFromDevice_Ljava_util_ArrayList_ = JNIEnv.GetStaticMethodID (class_ref, "removeTagsFromDevice", "(Ljava/util/ArrayList;)V");
		// Mirrors AddTagsToDevice, with the same list conversion and cleanup but a different Java
		// method.
		IntPtr native_p0 = JavaList<string>.ToLocalJniHandle (p0);
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_removeTagsFromDevice_Ljava_util_ArrayList_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for setClient.
	/// </summary>
	static IntPtr id_setClient_Lcom_galmeria_connection_GalmeriaClient_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='setClient' and count(parameter)=1 and parameter[1][@type='GalmeriaClient']]"
	[global::Android.Runtime.Register ("setClient", "(Lcom/galmeria/connection/GalmeriaClient;)V", "")]
	public static unsafe void SetClient (global::Com.Galmeria.Connection.GalmeriaClient p0)
	{
		if (id_setClient_Lcom_galmeria_connection_GalmeriaClient_ == IntPtr.Zero)
			id_setClient_Lcom_galmeria_connection_GalmeriaClient_ = JNIEnv.GetStaticMethodID (class_ref, "setClient", "(Lcom/galmeria/connection/GalmeriaClient;)V");
		try {
			JValue* __args = stackalloc JValue [1];
			// The client object is passed by its handle, so no reference needs releasing.
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setClient_Lcom_galmeria_connection_GalmeriaClient_, __args);
		} finally {
		}
	}

	/// <summary>
	/// This and the next three SetCustomField overloads differ only in the type of p1:
	/// Java.Lang.Float, Integer, Long or string. SetCustomField("k", new Java.Lang.Integer(3))
	/// binds to the Integer signature.
	/// </summary>
	static IntPtr id_setCustomField_Ljava_lang_String_Ljava_lang_Float_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='setCustomField' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Float']]"
	[global::Android.Runtime.Register ("setCustomField", "(Ljava/lang/String;Ljava/lang/Float;)V", "")]
	public static unsafe void SetCustomField (string p0, global::Java.Lang.Float p1)
	{
		if (id_setCustomField_Ljava_lang_String_Ljava_lang_Float_ == IntPtr.Zero)
			id_setCustomField_Ljava_lang_String_Ljava_lang_Float_ = JNIEnv.GetStaticMethodID (class_ref, "setCustomField", "(Ljava/lang/String;Ljava/lang/Float;)V");
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			// p1 is a boxed Java Float object, passed by handle rather than as a primitive float.
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setCustomField_Ljava_lang_String_Ljava_lang_Float_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for the Integer overload of setCustomField.
	/// </summary>
	static IntPtr id_setCustomField_Ljava_lang_String_Ljava_lang_Integer_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='setCustomField' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Integer']]"
	[global::Android.Runtime.Register ("setCustomField", "(Ljava/lang/String;Ljava/lang/Integer;)V", "")]
	public static unsafe void SetCustomField (string p0, global::Java.Lang.Integer p1)
	{
		if (id_setCustomField_Ljava_lang_String_Ljava_lang_Integer_ == IntPtr.Zero)
			id_setCustomField_Ljava_lang_String_Ljava_lang_Integer_ = JNIEnv.GetStaticMethodID (class_ref, "setCustomField", "(Ljava/lang/String;Ljava/lang/Integer;)V");
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			// The boxed Integer goes in by handle; only p0 needed a new Java string.
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setCustomField_Ljava_lang_String_Ljava_lang_Integer_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for the Long overload of setCustomField.
	/// </summary>
	static IntPtr id_setCustomField_Ljava_lang_String_Ljava_lang_Long_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='setCustomField' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Long']]"
	[global::Android.Runtime.Register ("setCustomField", "(Ljava/lang/String;Ljava/lang/Long;)V", "")]
	public static unsafe void SetCustomField (string p0, global::Java.Lang.Long p1)
	{
		if (id_setCustomField_Ljava_lang_String_Ljava_lang_Long_ == IntPtr.Zero)
			id_setCustomField_Ljava_lang_String_Ljava_lang_Long_ = JNIEnv.GetStaticMethodID (class_ref, "setCustomField", "(Ljava/lang/String;Ljava/lang/Long;)V");
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			// The boxed Long is passed by handle, like the Float and Integer overloads.
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setCustomField_Ljava_lang_String_Ljava_lang_Long_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	/// <summary>
	/// ID for the overload where both arguments are Java Strings.
	/// </summary>
	static IntPtr id_setCustomField_Ljava_lang_String_Ljava_lang_String_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='setCustomField' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
	[global::Android.Runtime.Register ("setCustomField", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
	public static unsafe void SetCustomField (string p0, string p1)
	{
		if (id_setCustomField_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
			id_setCustomField_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setCustomField", "(Ljava/lang/String;Ljava/lang/String;)V");
		IntPtr native_p0 = JNIEnv.NewString (p0);
		// This is the only SetCustomField overload that creates two Java strings, so it deletes
		// two references in finally.
		IntPtr native_p1 = JNIEnv.NewString (p1);
		try {
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setCustomField_Ljava_lang_String_Ljava_lang_String_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}
	}

	/// <summary>
	/// ID for setDeviceAlias.
	/// </summary>
	static IntPtr id_setDeviceAlias_Ljava_lang_String_;
	// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/class[@name='Galmeria']/method[@name='setDeviceAlias' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
	[global::Android.Runtime.Register ("setDeviceAlias", "(Ljava/lang/String;)V", "")]
	public static unsafe void SetDeviceAlias (string p0)
	{
		if (id_setDeviceAlias_Ljava_lang_String_ == IntPtr.Zero)
			id_setDeviceAlias_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setDeviceAlias", "(Ljava/lang/String;)V");
		// The alias becomes a Java string, deleted in finally after the call.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setDeviceAlias_Ljava_lang_String_, __args);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

}
}
