/*
 * Exposes the static helpers and constants of the Java class com/galmeria/utils/Utils to managed
 * code. Each static method looks up its Java method ID once and caches it in an id_ field. It then
 * converts string arguments to Java strings, calls the static Java method and releases the
 * temporary references in a finally block. The public constructor creates a new Java Utils object,
 * or for a managed subclass its own Java peer.
 */
using System;
using Android.Runtime;
using Android.Util;
using Android.Net;
using Java.Util;
using Android.Content;
using Java.Text;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Com.Galmeria.Utils
{
	/// <summary>
	/// The Java name is com/galmeria/utils/Utils although the managed class is GalmeriaUtils, and
	/// every JNI lookup uses the Java name. The constants below are C# const values copied into
	/// callers at compile time. MillisInDay is 24 × 60 × 60 × 1000 = 86,400,000, and InputFormat is
	/// a 24-hour hour:minute pattern, so 14:05 means five past two in the afternoon.
	/// </summary>
	[Register ("com/galmeria/utils/Utils", DoNotGenerateAcw=true)]
	public class GalmeriaUtils : Java.Lang.Object
	{
		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='DAYS_AGO']/@value"
		[Register ("DAYS_AGO")]
		public const string DaysAgo = " days ago";

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='DAYS_AGO_FORMAT']/@value"
		[Register ("DAYS_AGO_FORMAT")]
		public const string DaysAgoFormat = "days_ago";

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='FORMATTER_SEPARATOR']/@value"
		[Register ("FORMATTER_SEPARATOR")]
		public const string FormatterSeparator = "-";

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='MILLIS_IN_DAY']/@value"
		[Register ("MILLIS_IN_DAY")]
		public const long MillisInDay = (long) 86400000;

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='TODAY']/@value"
		[Register ("TODAY")]
		public const string Today = "today";

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='TOMORROW']/@value"
		[Register ("TOMORROW")]
		public const string Tomorrow = "tomorrow";

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='YESTERDAY']/@value"
		[Register ("YESTERDAY")]
		public const string Yesterday = "yesterday";

		// Metadata.xml XPath constant reference: path="/api/package[@name='com.galmeria.utils']/class[@name='Utils']/field[@name='inputFormat']/@value"
		[Register ("inputFormat")]
		public const string InputFormat = "HH:mm";

		/// <summary>
		/// Cached JNI class reference, filled on the first class_ref read.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Method ID of the no-argument Java constructor, used only when the object is exactly
		/// GalmeriaUtils.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Each id_ field caches one static method's ID; it stays zero until that method is first
		/// called, and later calls skip the lookup.
		/// </summary>
		static IntPtr id_Debug_Ljava_lang_String_;
		static IntPtr id_DebugException_Ljava_lang_Exception_;
		static IntPtr id_Error_Ljava_lang_String_;
		static IntPtr id_Log_Ljava_lang_String_;
		static IntPtr id_Validate_Ljava_lang_String_;
		static IntPtr id_Warn_Ljava_lang_String_;
		static IntPtr id_capitalizeString_Ljava_lang_String_;
		static IntPtr id_checkForDynamicText_Ljava_lang_String_;
		static IntPtr id_checkForParallelExecutionCapability;
		static IntPtr id_checkIPv4_Ljava_lang_String_;
		static IntPtr id_collpasePanel_Landroid_content_Context_;
		static IntPtr id_dismissNotification_I;
		static IntPtr id_drawableToBitmap_Landroid_graphics_drawable_Drawable_;
		static IntPtr id_getActiveNetworkInfo_Landroid_content_Context_;
		static IntPtr id_getConnectivityManager_Landroid_content_Context_;
		static IntPtr id_getImageBitmap_Ljava_lang_String_;
		static IntPtr id_handleNumberFormat_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_handleStringFormat_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_isNetworkingAvailable_Landroid_content_Context_;
		static IntPtr id_isNumeric_Ljava_lang_String_;
		static IntPtr id_isThisDateValid_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_parseDate_Ljava_lang_String_;
		static IntPtr id_setupLogger;

		/// <summary>
		/// Wraps an existing Java Utils object when the runtime must surface a Java reference as a
		/// GalmeriaUtils.
		/// </summary>
		protected GalmeriaUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register(".ctor", "()V", "")]
		public GalmeriaUtils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java peer is already attached, for example because Java created the object
			// first, construction stops here so that no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs its peer to be an instance of its own Java class, so
				// creation goes through the managed type rather than through class_ref.
				if (GetType () != typeof (GalmeriaUtils)) {
					// Creation has two steps. StartCreateInstance allocates the Java object, and
					// SetHandle binds it to this wrapper and takes over the local reference. Only
					// then does FinishCreateInstance run the Java constructor, so Java code
					// running during construction can already reach this managed instance.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V", new JValue[0]),
						      JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V", new JValue[0]);
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue[0]),
					      JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue[0]);
			} finally {
			}
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/utils/Utils", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GalmeriaUtils); }
		}

		/// <summary>
		/// Static Java methods cannot be overridden, so the static helpers call class_ref directly
		/// with no ThresholdType check.
		/// </summary>
		[Register ("checkForParallelExecutionCapability", "()Z", "")]
		public static global::System.Boolean CheckForParallelExecutionCapability ()
		{
			if (id_checkForParallelExecutionCapability == IntPtr.Zero)
				id_checkForParallelExecutionCapability = JNIEnv.GetStaticMethodID (class_ref, "checkForParallelExecutionCapability", "()Z");
			try {
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_checkForParallelExecutionCapability);
			} finally {
			}
		}

		[Register ("setupLogger", "()V", "")]
		public static void SetupLogger ()
		{
			if (id_setupLogger == IntPtr.Zero)
				id_setupLogger = JNIEnv.GetStaticMethodID (class_ref, "setupLogger", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_setupLogger);
			} finally {
			}
		}

		[Register ("Debug", "(Ljava/lang/String;)V", "")]
		public static unsafe void Debug (string p0)
		{
			if (id_Debug_Ljava_lang_String_ == IntPtr.Zero)
				id_Debug_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "Debug", "(Ljava/lang/String;)V");
			// NewString creates a local reference to a new Java string holding p0. The finally
			// block deletes it whether or not the call throws, which keeps repeated logging from
			// filling the JNI local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallStaticVoidMethod (class_ref, id_Debug_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("Error", "(Ljava/lang/String;)V", "")]
		public static unsafe void Error (string p0)
		{
			if (id_Error_Ljava_lang_String_ == IntPtr.Zero)
				id_Error_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "Error", "(Ljava/lang/String;)V");
			// Same string handling as Debug, calling the Java Error method instead.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallStaticVoidMethod (class_ref, id_Error_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("Log", "(Ljava/lang/String;)V", "")]
		public static unsafe void Log (string p0)
		{
			if (id_Log_Ljava_lang_String_ == IntPtr.Zero)
				id_Log_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "Log", "(Ljava/lang/String;)V");
			// Same string handling as Debug, calling the Java Log method instead.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallStaticVoidMethod (class_ref, id_Log_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("Warn", "(Ljava/lang/String;)V", "")]
		public static unsafe void Warn (string p0)
		{
			if (id_Warn_Ljava_lang_String_ == IntPtr.Zero)
				id_Warn_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "Warn", "(Ljava/lang/String;)V");
			// Same string handling as Debug, calling the Java Warn method instead.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallStaticVoidMethod (class_ref, id_Warn_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("checkForDynamicText", "(Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string CheckForDynamicText (string p0)
		{
			if (id_checkForDynamicText_Ljava_lang_String_ == IntPtr.Zero)
				id_checkForDynamicText_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "checkForDynamicText", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The returned Java string is converted to a managed string, and TransferLocalRef
				// releases its local reference; the argument's reference is freed separately in
				// the finally block.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_checkForDynamicText_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
