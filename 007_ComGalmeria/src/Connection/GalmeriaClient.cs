/*
 * Exposes the instance methods of a Java client class to C# through JNI, and lets managed
 * subclasses override them so that calls made on the Java side reach the overrides. Each Java
 * method has a public virtual wrapper that turns C# arguments into JNI values and calls Java. It
 * also has a static n_ callback and a Get...Handler factory that route Java calls into the virtual
 * C# member, whose base version is that wrapper again. Shared state is limited to static caches of
 * method IDs, callback delegates and the class reference. Each cache is filled on first use and
 * never reset here.
 */
using System;
using Android.Runtime;

namespace Com.Galmeria.Connection {
	[global::Android.Runtime.Register ("com/galmeria/connection/GalmeriaClient", DoNotGenerateAcw=true)]
	public partial class GalmeriaClient : global::Com.Galmeria.Connection.JSONServerClient {

		/// <summary>
		/// Callback delegates, one per bound Java signature, each built on first request by its
		/// Get...Handler method and then kept in this static field. The field name spells out the
		/// JNI parameter types, so overloads with the same Java name still get separate delegates.
		/// </summary>
		static Delegate cb_getApplicationConfiguration_V3;
		/// <summary>
		/// Cached JNI method IDs, paired with the delegate field above each one. IntPtr.Zero means
		/// the ID has not been looked up yet. The wrapper fills it from class_ref on its first
		/// call, and later calls reuse it.
		/// </summary>
		static IntPtr id_getApplicationConfiguration_V3;
		static Delegate cb_OptOut_SQS_Ljava_lang_String_Z;
		static IntPtr id_OptOut_SQS_Ljava_lang_String_Z;
		static Delegate cb_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// The two assignAttribute_V3 entries differ only in their last JNI type, F for a float and
		/// Ljava/lang/Object; for an object. Each therefore resolves to a different Java method and
		/// needs its own delegate and ID.
		/// </summary>
		static Delegate cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F;
		static IntPtr id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F;
		static Delegate cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_;
		static IntPtr id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_;
		static Delegate cb_getArrayResult_Lorg_json_JSONObject_;
		static IntPtr id_getArrayResult_Lorg_json_JSONObject_;
		static Delegate cb_getArrayResult_V3_Lorg_json_JSONArray_;
		static IntPtr id_getArrayResult_V3_Lorg_json_JSONArray_;
		static Delegate cb_getAttributes_V3_Ljava_util_ArrayList_;
		static IntPtr id_getAttributes_V3_Ljava_util_ArrayList_;
		static Delegate cb_getBooleanResult_Lorg_json_JSONObject_;
		static IntPtr id_getBooleanResult_Lorg_json_JSONObject_;
		static Delegate cb_getDeviceMessages_V3_Ljava_lang_String_;
		static IntPtr id_getDeviceMessages_V3_Ljava_lang_String_;
		static Delegate cb_getInterstital_Ljava_lang_String_;
		static IntPtr id_getInterstital_Ljava_lang_String_;
		static Delegate cb_getStringAttribute_V3_Ljava_util_ArrayList_;
		static IntPtr id_getStringAttribute_V3_Ljava_util_ArrayList_;
		static Delegate cb_getStringResult_Lorg_json_JSONObject_;
		static IntPtr id_getStringResult_Lorg_json_JSONObject_;
		static Delegate cb_incAttributes_V3_Ljava_util_HashMap_;
		static IntPtr id_incAttributes_V3_Ljava_util_HashMap_;
		static Delegate cb_increaseInAppPayment_SQS_Ljava_lang_String_;
		static IntPtr id_increaseInAppPayment_SQS_Ljava_lang_String_;
		static Delegate cb_increaseNumProductPurchased_SQS_Ljava_lang_String_;
		static IntPtr id_increaseNumProductPurchased_SQS_Ljava_lang_String_;
		static Delegate cb_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_;
		static IntPtr id_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_;
		static Delegate cb_registerDevice_V3_Ljava_lang_String_;
		static IntPtr id_registerDevice_V3_Ljava_lang_String_;
		static Delegate cb_reportApplicationActive_V3_J;
		static IntPtr id_reportApplicationActive_V3_J;
		/// <summary>
		/// This callback has no id_ partner in this block. Its method ID, id_reportApplicationToBG,
		/// is declared beside the ReportApplicationToBG wrapper further down.
		/// </summary>
		static Delegate cb_reportApplicationToBG;
		static Delegate cb_reportApplicationToBG_V3_J;
		static IntPtr id_reportApplicationToBG_V3_J;
		static Delegate cb_reportDeviceMessageActionOpen_V3_J;
		static IntPtr id_reportDeviceMessageActionOpen_V3_J;
		static Delegate cb_reportDevicePushOpenFromButton_JLjava_lang_String_;
		static IntPtr id_reportDevicePushOpenFromButton_JLjava_lang_String_;
		static Delegate cb_reportDevicePushOpenWithAction_V3_JLjava_lang_String_;
		static IntPtr id_reportDevicePushOpenWithAction_V3_JLjava_lang_String_;
		static Delegate cb_reportDevicePushOpen_V3_J;
		static IntPtr id_reportDevicePushOpen_V3_J;
		static Delegate cb_setAmazon_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_setAmazon_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_setAttributesJSON_Lorg_json_JSONObject_;
		static IntPtr id_setAttributesJSON_Lorg_json_JSONObject_;
		static Delegate cb_setAttributesJSON_V3_Lorg_json_JSONObject_;
		static IntPtr id_setAttributesJSON_V3_Lorg_json_JSONObject_;
		static Delegate cb_setAttributes_V3_Ljava_util_HashMap_;
		static IntPtr id_setAttributes_V3_Ljava_util_HashMap_;
		static Delegate cb_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_;
		static IntPtr id_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_;
		static Delegate cb_tag_V3_Ljava_lang_String_;
		static IntPtr id_tag_V3_Ljava_lang_String_;
		static Delegate cb_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_;
		static IntPtr id_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_;
		static Delegate cb_toArray_Lorg_json_JSONArray_;
		static IntPtr id_toArray_Lorg_json_JSONArray_;
		static Delegate cb_unsetAttributesJSON_V3_Lorg_json_JSONObject_;
		static IntPtr id_unsetAttributesJSON_V3_Lorg_json_JSONObject_;
		static Delegate cb_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_;
		static IntPtr id_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_;


		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists, rather than create one.
		/// javaReference is that object's JNI handle, and transfer says whether this wrapper takes
		/// over the reference or only borrows it.
		/// </summary>
		protected GalmeriaClient (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached JNI method ID for the no-argument Java constructor. It is looked up once and
		/// reused, and it applies only when the exact type GalmeriaClient is being built.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Builds a new Java object with the no-argument constructor and binds it to this managed
		/// instance. The base call passes IntPtr.Zero so that no handle is set yet, and the body
		/// chooses how to create the Java side.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public GalmeriaClient () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle here means a Java object is already bound. That happens when
			// construction began on the Java side and the runtime is now building the managed
			// peer. Creating a second Java object at this point would detach the managed instance
			// from the first one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass has a Java type of its own that carries its overrides. The
				// Java object must be created from that type and not from this class, or calls
				// made from Java would never reach the subclass.
				if (GetType () != typeof (GalmeriaClient)) {
					// StartCreateInstance allocates the Java object and returns a local reference.
					// TransferLocalRef makes SetHandle take that reference over, so this instance
					// now owns the Java object's handle.
					SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
					// Runs the Java constructor matching the "()V" signature on the object that
					// was just allocated. The handle is usable before this line, but the Java
					// object is fully built only after it.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// This path runs only when the exact type is GalmeriaClient, so the cached
				// constructor ID always belongs to this class. It is fetched once and then reused.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Same two-step creation as the subclass branch, but it uses the cached class
				// reference and constructor ID instead of resolving them from the runtime type and
				// signature string.
				SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Holds the JNI class reference after the first FindClass. Passing the field by ref lets
		/// FindClass store the class on first use and return the stored value on later reads.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// The Java class behind this binding. Every method ID lookup on the fast path uses it, and
		/// ThresholdClass returns it for nonvirtual calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/connection/GalmeriaClient", ref java_class_handle);
			}
		}

		/// <summary>
		/// Marks the Java class where bound code ends and managed-subclass code begins. The
		/// wrappers below call methods on this class nonvirtually whenever the runtime type is a
		/// subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each wrapper compares this with GetType(). When they are equal, no managed subclass is
		/// in play and a plain virtual Java call is correct.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (GalmeriaClient); }
		}

		/// <summary>
		/// Supplies the delegate that the runtime binds to the Java getter, which the Register
		/// attribute on the property names as its handler source. The delegate is created on the
		/// first request and cached in the static field.
		/// </summary>
		static Delegate GetGetApplicationConfiguration_V3Handler ()
		{
			// CreateDelegate wraps the static callback so that it can be invoked from Java. The
			// cast fixes its shape: the JNIEnv pointer, the Java this, and an IntPtr result.
			if (cb_getApplicationConfiguration_V3 == null)
				cb_getApplicationConfiguration_V3 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetApplicationConfiguration_V3);
			return cb_getApplicationConfiguration_V3;
		}

		/// <summary>
		/// Entry point when Java calls the getter on an object with a managed peer. GetObject finds
		/// or makes that peer for native__this with DoNotTransfer, because the reference belongs to
		/// the JNI call and not to the wrapper.
		/// </summary>
		static IntPtr n_GetApplicationConfiguration_V3 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the property virtually, so a subclass override is honoured. It returns the
			// JSONObject to Java as a new local reference, which becomes the Java method's return
			// value.
			return JNIEnv.ToLocalJniHandle (__this.ApplicationConfiguration_V3);
		}

		/// <summary>
		/// Getter for a JSONObject that the Java method getApplicationConfiguration_V3 returns.
		/// Subclasses may override it, and a subclass that calls base reaches the Java
		/// implementation through the nonvirtual branch below.
		/// </summary>
		public virtual unsafe global::Org.Json.JSONObject ApplicationConfiguration_V3 {
			[global::Android.Runtime.Register ("getApplicationConfiguration_V3", "()Lorg/json/JSONObject;", "GetGetApplicationConfiguration_V3Handler")]
			get {
				// The method ID is looked up from class_ref the first time the getter runs and
				// reused after that.
				if (id_getApplicationConfiguration_V3 == IntPtr.Zero)
					id_getApplicationConfiguration_V3 = JNIEnv.GetMethodID (class_ref, "getApplicationConfiguration_V3", "()Lorg/json/JSONObject;");
				try {

					// For an exact GalmeriaClient, an ordinary virtual call is made. For a managed
					// subclass, the nonvirtual call binds to this class's Java code, so
					// base.ApplicationConfiguration_V3 in an override does not dispatch back into
					// the override and recurse. The result's local reference passes to the wrapper
					// with TransferLocalRef.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod  (Handle, id_getApplicationConfiguration_V3), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getApplicationConfiguration_V3", "()Lorg/json/JSONObject;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Lazily creates and caches the Java-to-managed delegate for OptOut_SQS, whose shape is
		/// two IntPtrs for env and this, a string handle and a bool, returning bool.
		/// </summary>
		static Delegate GetOptOut_SQS_Ljava_lang_String_ZHandler ()
		{
			if (cb_OptOut_SQS_Ljava_lang_String_Z == null)
				cb_OptOut_SQS_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, bool>) n_OptOut_SQS_Ljava_lang_String_Z);
			return cb_OptOut_SQS_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Called from Java with a jstring and a jboolean. The string is copied into a managed
		/// string, the bool arrives as a plain value, and the virtual OptOut_SQS is invoked so an
		/// override can intercept the call.
		/// </summary>
		static bool n_OptOut_SQS_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer leaves the jstring's local reference to the JNI call that supplied it.
			// Only its characters are read into p0.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.OptOut_SQS (p0, p1);
			return __ret;
		}

		/// <summary>
		/// Forwards to the Java method OptOut_SQS(String, boolean) and returns the boolean it
		/// yields.
		/// </summary>
		[Register ("OptOut_SQS", "(Ljava/lang/String;Z)Z", "GetOptOut_SQS_Ljava_lang_String_ZHandler")]
		public virtual unsafe bool OptOut_SQS (string p0, bool p1)
		{
			if (id_OptOut_SQS_Ljava_lang_String_Z == IntPtr.Zero)
				id_OptOut_SQS_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "OptOut_SQS", "(Ljava/lang/String;Z)Z");
			// NewString creates a Java String as a local reference owned by this method. The
			// finally block below releases it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// stackalloc keeps the JNI argument array on the stack for this call only. For
				// example, OptOut_SQS("a", true) fills slot 0 with the local reference to the Java
				// String "a" and slot 1 with true, matching the order in the (Ljava/lang/String;Z)
				// signature.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				// The cast to object makes GetType the runtime type of this instance. When a
				// subclass is involved, the nonvirtual branch looks the method ID up on
				// ThresholdClass on every call instead of reading the cache.
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_OptOut_SQS_Ljava_lang_String_Z, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "OptOut_SQS", "(Ljava/lang/String;Z)Z"), __args);
			} finally {
				// The String was created in this method, so it is deleted here whether the Java
				// call returns or throws. The bool needs no cleanup.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetSetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for SetQuietTime_V3. Its three jstrings are read into managed strings in
		/// parameter order before the virtual method runs.
		/// </summary>
		static bool n_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			// The override's boolean result is handed straight back to Java as the jboolean return
			// value.
			bool __ret = __this.SetQuietTime_V3 (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method SetQuietTime_V3 with three strings and returns its boolean. This
		/// is a separate Java method from setQuietTime below, which has the same parameter types
		/// but a different name and its own ID cache.
		/// </summary>
		[Register ("SetQuietTime_V3", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z", "GetSetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe bool SetQuietTime_V3 (string p0, string p1, string p2)
		{
			if (id_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "SetQuietTime_V3", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z");
			// Three local references are created before the try block. Each one is released in
			// finally once the call is set up.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				// Slots 0 to 2 hold the three String references in the order p0, p1, p2, which the
				// (String, String, String) signature requires.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_SetQuietTime_V3_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "SetQuietTime_V3", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z"), __args);
			} finally {
				// Releases all three Strings. Skipping any of them would keep a local reference
				// alive until control returns to Java.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		static Delegate GetAssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_FHandler ()
		{
			if (cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F == null)
				cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, float, bool>) n_AssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F);
			return cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F;
		}

		/// <summary>
		/// Java-side entry for the float overload. The ArrayList is wrapped as a managed
		/// IList&lt;string&gt; without taking over its reference, and the float arrives as a plain
		/// value.
		/// </summary>
		static bool n_AssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, float p2)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// JavaList<string>.FromJniHandle gives the override a list view of the Java ArrayList.
			// DoNotTransfer leaves the caller's reference alone.
			global::System.Collections.Generic.IList<string> p1 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.AssignAttribute_V3 (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// The float overload of assignAttribute_V3. It takes a string, a list of strings and a
		/// float, and returns the Java method's boolean.
		/// </summary>
		[Register ("assignAttribute_V3", "(Ljava/lang/String;Ljava/util/ArrayList;F)Z", "GetAssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_FHandler")]
		public virtual unsafe bool AssignAttribute_V3 (string p0, global::System.Collections.Generic.IList<string> p1, float p2)
		{
			if (id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F == IntPtr.Zero)
				id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F = JNIEnv.GetMethodID (class_ref, "assignAttribute_V3", "(Ljava/lang/String;Ljava/util/ArrayList;F)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// ToLocalJniHandle produces a local reference to a Java list for p1. This method owns
			// that reference and deletes it in finally.
			IntPtr native_p1 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// Slot 2 carries the float by value, matching the trailing F in the signature. A
				// primitive needs no reference and no cleanup.
				__args [2] = new JValue (p2);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_F, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "assignAttribute_V3", "(Ljava/lang/String;Ljava/util/ArrayList;F)Z"), __args);
			} finally {
				// Only the String and the list reference are released, because those are the only
				// references this method created.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetAssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_Handler ()
		{
			if (cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_ == null)
				cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_AssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_);
			return cb_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_;
		}

		/// <summary>
		/// Java-side entry for the Object overload. The third argument is wrapped as a
		/// Java.Lang.Object peer instead of arriving as a primitive.
		/// </summary>
		static bool n_AssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p1 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			// GetObject with DoNotTransfer finds or creates a managed peer for the third argument
			// without taking over the reference.
			global::Java.Lang.Object p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.AssignAttribute_V3 (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// Object overload of assignAttribute_V3. Because the last JNI type is Ljava/lang/Object;,
		/// the float form and this one resolve to different Java methods and cache separate IDs.
		/// </summary>
		[Register ("assignAttribute_V3", "(Ljava/lang/String;Ljava/util/ArrayList;Ljava/lang/Object;)Z", "GetAssignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_Handler")]
		public virtual unsafe bool AssignAttribute_V3 (string p0, global::System.Collections.Generic.IList<string> p1, global::Java.Lang.Object p2)
		{
			if (id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_ == IntPtr.Zero)
				id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "assignAttribute_V3", "(Ljava/lang/String;Ljava/util/ArrayList;Ljava/lang/Object;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// p2 goes in through its existing Java handle, so this method creates no reference
				// for it and the finally block has nothing of p2's to delete.
				__args [2] = new JValue (p2);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_assignAttribute_V3_Ljava_lang_String_Ljava_util_ArrayList_Ljava_lang_Object_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "assignAttribute_V3", "(Ljava/lang/String;Ljava/util/ArrayList;Ljava/lang/Object;)Z"), __args);
			} finally {
				// Deletes the String and list references made above. p2's handle belongs to its
				// own managed wrapper and is not touched here.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetGetArrayResult_Lorg_json_JSONObject_Handler ()
		{
			if (cb_getArrayResult_Lorg_json_JSONObject_ == null)
				cb_getArrayResult_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetArrayResult_Lorg_json_JSONObject_);
			return cb_getArrayResult_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java-side entry for getArrayResult. The JSONObject peer is fetched without taking over
		/// the reference, and the managed result list is turned into a new local reference for Java
		/// to receive.
		/// </summary>
		static IntPtr n_GetArrayResult_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The IList<string> returned by the virtual call, possibly an override, becomes a Java
			// ArrayList reference that serves as the native method's return value.
			IntPtr __ret = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.GetArrayResult (p0));
			return __ret;
		}

		/// <summary>
		/// Passes a JSONObject to the Java method getArrayResult and returns its ArrayList as an
		/// IList&lt;string&gt;.
		/// </summary>
		[Register ("getArrayResult", "(Lorg/json/JSONObject;)Ljava/util/ArrayList;", "GetGetArrayResult_Lorg_json_JSONObject_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<string> GetArrayResult (global::Org.Json.JSONObject p0)
		{
			if (id_getArrayResult_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_getArrayResult_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "getArrayResult", "(Lorg/json/JSONObject;)Ljava/util/ArrayList;");
			try {
				JValue* __args = stackalloc JValue [1];
				// The JSONObject is passed through its own handle, so no reference is created and
				// the finally block has nothing to release.
				__args [0] = new JValue (p0);
				// The returned ArrayList's local reference is handed to
				// JavaList<string>.FromJniHandle with TransferLocalRef. The resulting list wrapper
				// owns it from then on.
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getArrayResult_Lorg_json_JSONObject_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getArrayResult", "(Lorg/json/JSONObject;)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetGetArrayResult_V3_Lorg_json_JSONArray_Handler ()
		{
			if (cb_getArrayResult_V3_Lorg_json_JSONArray_ == null)
				cb_getArrayResult_V3_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetArrayResult_V3_Lorg_json_JSONArray_);
			return cb_getArrayResult_V3_Lorg_json_JSONArray_;
		}

		/// <summary>
		/// Java-side entry for getArrayResult_V3. It mirrors getArrayResult, except that the input
		/// is a JSONArray peer.
		/// </summary>
		static IntPtr n_GetArrayResult_V3_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONArray p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.GetArrayResult_V3 (p0));
			return __ret;
		}

		/// <summary>
		/// Passes a JSONArray to the Java method getArrayResult_V3 and returns the resulting
		/// ArrayList as a list of strings. This is a distinct Java method from getArrayResult,
		/// which takes a JSONObject.
		/// </summary>
		[Register ("getArrayResult_V3", "(Lorg/json/JSONArray;)Ljava/util/ArrayList;", "GetGetArrayResult_V3_Lorg_json_JSONArray_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<string> GetArrayResult_V3 (global::Org.Json.JSONArray p0)
		{
			if (id_getArrayResult_V3_Lorg_json_JSONArray_ == IntPtr.Zero)
				id_getArrayResult_V3_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "getArrayResult_V3", "(Lorg/json/JSONArray;)Ljava/util/ArrayList;");
			try {
				JValue* __args = stackalloc JValue [1];
				// The JSONArray goes in by its existing handle. The call therefore creates no
				// argument reference, and the finally block releases nothing.
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getArrayResult_V3_Lorg_json_JSONArray_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getArrayResult_V3", "(Lorg/json/JSONArray;)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetGetAttributes_V3_Ljava_util_ArrayList_Handler ()
		{
			if (cb_getAttributes_V3_Ljava_util_ArrayList_ == null)
				cb_getAttributes_V3_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetAttributes_V3_Ljava_util_ArrayList_);
			return cb_getAttributes_V3_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Java-side entry for getAttributes_V3. The incoming ArrayList becomes a managed list
		/// view, and the returned JSONObject goes back as a new local reference.
		/// </summary>
		static IntPtr n_GetAttributes_V3_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the override's JSONObject result into the reference that Java
			// receives as the return value.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetAttributes_V3 (p0));
			return __ret;
		}

		/// <summary>
		/// Sends a list of strings to the Java method getAttributes_V3 and returns the JSONObject
		/// it produces.
		/// </summary>
		[Register ("getAttributes_V3", "(Ljava/util/ArrayList;)Lorg/json/JSONObject;", "GetGetAttributes_V3_Ljava_util_ArrayList_Handler")]
		public virtual unsafe global::Org.Json.JSONObject GetAttributes_V3 (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_getAttributes_V3_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_getAttributes_V3_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "getAttributes_V3", "(Ljava/util/ArrayList;)Lorg/json/JSONObject;");
			// The list is converted to a Java list reference that this method owns. It is created
			// before the try block, so the finally block always has a handle to delete.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributes_V3_Ljava_util_ArrayList_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAttributes_V3", "(Ljava/util/ArrayList;)Lorg/json/JSONObject;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the list reference. The returned JSONObject is not affected, because
				// its own local reference passed to the wrapper with TransferLocalRef.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetGetBooleanResult_Lorg_json_JSONObject_Handler ()
		{
			if (cb_getBooleanResult_Lorg_json_JSONObject_ == null)
				cb_getBooleanResult_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_GetBooleanResult_Lorg_json_JSONObject_);
			return cb_getBooleanResult_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java-side entry for getBooleanResult. It wraps the JSONObject peer, runs the virtual
		/// method and returns the bool as a jboolean.
		/// </summary>
		static bool n_GetBooleanResult_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.GetBooleanResult (p0);
			return __ret;
		}

		/// <summary>
		/// Passes a JSONObject to the Java method getBooleanResult and returns its boolean.
		/// </summary>
		[Register ("getBooleanResult", "(Lorg/json/JSONObject;)Z", "GetGetBooleanResult_Lorg_json_JSONObject_Handler")]
		public virtual unsafe bool GetBooleanResult (global::Org.Json.JSONObject p0)
		{
			if (id_getBooleanResult_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_getBooleanResult_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "getBooleanResult", "(Lorg/json/JSONObject;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				// The only argument is an existing Java object passed by handle, so this wrapper
				// allocates no local references and has none to free.
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getBooleanResult_Lorg_json_JSONObject_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBooleanResult", "(Lorg/json/JSONObject;)Z"), __args);
			} finally {
			}
		}

		static Delegate GetGetDeviceMessages_V3_Ljava_lang_String_Handler ()
		{
			if (cb_getDeviceMessages_V3_Ljava_lang_String_ == null)
				cb_getDeviceMessages_V3_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetDeviceMessages_V3_Ljava_lang_String_);
			return cb_getDeviceMessages_V3_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for getDeviceMessages_V3. The string argument is copied, and the managed
		/// dictionary result is converted into a Java HashMap reference for the return.
		/// </summary>
		static IntPtr n_GetDeviceMessages_V3_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The dictionary maps Java.Lang.Long keys to Com.Galmeria.Inbox.Message values.
			// JavaDictionary turns it into a local reference that Java receives as the return
			// value.
			IntPtr __ret = global::Android.Runtime.JavaDictionary<global::Java.Lang.Long, global::Com.Galmeria.Inbox.Message>.ToLocalJniHandle (__this.GetDeviceMessages_V3 (p0));
			return __ret;
		}

		/// <summary>
		/// Calls the Java method getDeviceMessages_V3 with one string and returns its HashMap as an
		/// IDictionary whose keys are boxed Java longs and whose values are Message objects.
		/// </summary>
		[Register ("getDeviceMessages_V3", "(Ljava/lang/String;)Ljava/util/HashMap;", "GetGetDeviceMessages_V3_Ljava_lang_String_Handler")]
		public virtual unsafe global::System.Collections.Generic.IDictionary<global::Java.Lang.Long, global::Com.Galmeria.Inbox.Message> GetDeviceMessages_V3 (string p0)
		{
			if (id_getDeviceMessages_V3_Ljava_lang_String_ == IntPtr.Zero)
				id_getDeviceMessages_V3_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getDeviceMessages_V3", "(Ljava/lang/String;)Ljava/util/HashMap;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The HashMap's local reference is taken over by the JavaDictionary wrapper
				// through TransferLocalRef, so callers get a dictionary view that owns the Java
				// map's handle.
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaDictionary<global::Java.Lang.Long, global::Com.Galmeria.Inbox.Message>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getDeviceMessages_V3_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaDictionary<global::Java.Lang.Long, global::Com.Galmeria.Inbox.Message>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceMessages_V3", "(Ljava/lang/String;)Ljava/util/HashMap;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetGetInterstital_Ljava_lang_String_Handler ()
		{
			if (cb_getInterstital_Ljava_lang_String_ == null)
				cb_getInterstital_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetInterstital_Ljava_lang_String_);
			return cb_getInterstital_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for getInterstital. It copies the jstring, runs the virtual method and
		/// returns the JSONObject as a new local reference.
		/// </summary>
		static IntPtr n_GetInterstital_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetInterstital (p0));
			return __ret;
		}

		/// <summary>
		/// Calls the Java method getInterstital with a string and returns its JSONObject. The name
		/// is used exactly as the Java method spells it, because the method ID lookup matches by
		/// name.
		/// </summary>
		[Register ("getInterstital", "(Ljava/lang/String;)Lorg/json/JSONObject;", "GetGetInterstital_Ljava_lang_String_Handler")]
		public virtual unsafe global::Org.Json.JSONObject GetInterstital (string p0)
		{
			if (id_getInterstital_Ljava_lang_String_ == IntPtr.Zero)
				id_getInterstital_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getInterstital", "(Ljava/lang/String;)Lorg/json/JSONObject;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getInterstital_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInterstital", "(Ljava/lang/String;)Lorg/json/JSONObject;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Only the String created for p0 is released. The JSONObject result now belongs to
				// its wrapper.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetGetStringAttribute_V3_Ljava_util_ArrayList_Handler ()
		{
			if (cb_getStringAttribute_V3_Ljava_util_ArrayList_ == null)
				cb_getStringAttribute_V3_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetStringAttribute_V3_Ljava_util_ArrayList_);
			return cb_getStringAttribute_V3_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Java-side entry for getStringAttribute_V3. A list comes in and a list goes out, each
		/// converted across the boundary once.
		/// </summary>
		static IntPtr n_GetStringAttribute_V3_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			// The override's result list is converted into a Java list reference and returned to
			// Java as the native method's result.
			IntPtr __ret = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.GetStringAttribute_V3 (p0));
			return __ret;
		}

		/// <summary>
		/// Passes a list of strings to the Java method getStringAttribute_V3 and returns the list
		/// of strings it returns, both typed as ArrayList on the Java side.
		/// </summary>
		[Register ("getStringAttribute_V3", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;", "GetGetStringAttribute_V3_Ljava_util_ArrayList_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<string> GetStringAttribute_V3 (global::System.Collections.Generic.IList<string> p0)
		{
			if (id_getStringAttribute_V3_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_getStringAttribute_V3_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "getStringAttribute_V3", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;");
			// Only the argument list is converted into a reference owned here. The returned list
			// belongs to its wrapper through TransferLocalRef.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getStringAttribute_V3_Ljava_util_ArrayList_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStringAttribute_V3", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetGetStringResult_Lorg_json_JSONObject_Handler ()
		{
			if (cb_getStringResult_Lorg_json_JSONObject_ == null)
				cb_getStringResult_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetStringResult_Lorg_json_JSONObject_);
			return cb_getStringResult_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java-side entry for getStringResult. It wraps the JSONObject peer and returns the
		/// managed string as a newly created Java String.
		/// </summary>
		static IntPtr n_GetStringResult_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			// NewString makes a fresh Java String from the override's result. That local reference
			// is what Java receives as the return value.
			IntPtr __ret = JNIEnv.NewString (__this.GetStringResult (p0));
			return __ret;
		}

		/// <summary>
		/// Passes a JSONObject to the Java method getStringResult and returns its String as a
		/// managed string.
		/// </summary>
		[Register ("getStringResult", "(Lorg/json/JSONObject;)Ljava/lang/String;", "GetGetStringResult_Lorg_json_JSONObject_Handler")]
		public virtual unsafe string GetStringResult (global::Org.Json.JSONObject p0)
		{
			if (id_getStringResult_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_getStringResult_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "getStringResult", "(Lorg/json/JSONObject;)Ljava/lang/String;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// GetString with TransferLocalRef copies the Java String's characters into a
				// managed string and also takes over the local reference that the call returned.
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getStringResult_Lorg_json_JSONObject_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStringResult", "(Lorg/json/JSONObject;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetIncAttributes_V3_Ljava_util_HashMap_Handler ()
		{
			if (cb_incAttributes_V3_Ljava_util_HashMap_ == null)
				cb_incAttributes_V3_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IncAttributes_V3_Ljava_util_HashMap_);
			return cb_incAttributes_V3_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Java-side entry for incAttributes_V3. The HashMap is wrapped as a managed dictionary
		/// from string keys to Java.Lang.Object values without taking over its reference.
		/// </summary>
		static bool n_IncAttributes_V3_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaDictionary gives the override a dictionary view of the Java map. DoNotTransfer
			// keeps the map's reference with the JNI call.
			global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> p0 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IncAttributes_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Sends a dictionary from string keys to Java object values to the Java method
		/// incAttributes_V3 and returns its boolean.
		/// </summary>
		[Register ("incAttributes_V3", "(Ljava/util/HashMap;)Z", "GetIncAttributes_V3_Ljava_util_HashMap_Handler")]
		public virtual unsafe bool IncAttributes_V3 (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> p0)
		{
			if (id_incAttributes_V3_Ljava_util_HashMap_ == IntPtr.Zero)
				id_incAttributes_V3_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "incAttributes_V3", "(Ljava/util/HashMap;)Z");
			// The dictionary is converted into a Java map reference that this method owns and
			// deletes in finally.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_incAttributes_V3_Ljava_util_HashMap_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "incAttributes_V3", "(Ljava/util/HashMap;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetIncreaseInAppPayment_SQS_Ljava_lang_String_Handler ()
		{
			if (cb_increaseInAppPayment_SQS_Ljava_lang_String_ == null)
				cb_increaseInAppPayment_SQS_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IncreaseInAppPayment_SQS_Ljava_lang_String_);
			return cb_increaseInAppPayment_SQS_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for increaseInAppPayment_SQS. It takes one jstring and returns the
		/// override's bool.
		/// </summary>
		static bool n_IncreaseInAppPayment_SQS_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IncreaseInAppPayment_SQS (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method increaseInAppPayment_SQS with a single string and returns its
		/// boolean.
		/// </summary>
		[Register ("increaseInAppPayment_SQS", "(Ljava/lang/String;)Z", "GetIncreaseInAppPayment_SQS_Ljava_lang_String_Handler")]
		public virtual unsafe bool IncreaseInAppPayment_SQS (string p0)
		{
			if (id_increaseInAppPayment_SQS_Ljava_lang_String_ == IntPtr.Zero)
				id_increaseInAppPayment_SQS_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "increaseInAppPayment_SQS", "(Ljava/lang/String;)Z");
			// The single String reference is created before the try block and deleted in its
			// finally, so it is released even if the Java call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_increaseInAppPayment_SQS_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "increaseInAppPayment_SQS", "(Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetIncreaseNumProductPurchased_SQS_Ljava_lang_String_Handler ()
		{
			if (cb_increaseNumProductPurchased_SQS_Ljava_lang_String_ == null)
				cb_increaseNumProductPurchased_SQS_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IncreaseNumProductPurchased_SQS_Ljava_lang_String_);
			return cb_increaseNumProductPurchased_SQS_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for increaseNumProductPurchased_SQS, with the same shape as the in-app
		/// payment callback above: one jstring in, one bool out.
		/// </summary>
		static bool n_IncreaseNumProductPurchased_SQS_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IncreaseNumProductPurchased_SQS (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method increaseNumProductPurchased_SQS with a single string and returns
		/// its boolean.
		/// </summary>
		[Register ("increaseNumProductPurchased_SQS", "(Ljava/lang/String;)Z", "GetIncreaseNumProductPurchased_SQS_Ljava_lang_String_Handler")]
		public virtual unsafe bool IncreaseNumProductPurchased_SQS (string p0)
		{
			if (id_increaseNumProductPurchased_SQS_Ljava_lang_String_ == IntPtr.Zero)
				id_increaseNumProductPurchased_SQS_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "increaseNumProductPurchased_SQS", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_increaseNumProductPurchased_SQS_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "increaseNumProductPurchased_SQS", "(Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetIncreaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_Handler ()
		{
			if (cb_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_ == null)
				cb_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_IncreaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_);
			return cb_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_;
		}

		/// <summary>
		/// Java-side entry for increaseNumericCustomField. The string is copied, and the second
		/// argument is wrapped as a generic Java object peer.
		/// </summary>
		static bool n_IncreaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The second value is a Java.Lang.Object, so a boxed Java number or any other object
			// can arrive here. No primitive conversion happens at this boundary.
			global::Java.Lang.Object p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p1, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IncreaseNumericCustomField (p0, p1);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method increaseNumericCustomField with a string and a Java object and
		/// returns its boolean.
		/// </summary>
		[Register ("increaseNumericCustomField", "(Ljava/lang/String;Ljava/lang/Object;)Z", "GetIncreaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_Handler")]
		public virtual unsafe bool IncreaseNumericCustomField (string p0, global::Java.Lang.Object p1)
		{
			if (id_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "increaseNumericCustomField", "(Ljava/lang/String;Ljava/lang/Object;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// p1 is passed by its existing handle, so only native_p0 needs deleting in
				// finally.
				__args [1] = new JValue (p1);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_increaseNumericCustomField_Ljava_lang_String_Ljava_lang_Object_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "increaseNumericCustomField", "(Ljava/lang/String;Ljava/lang/Object;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetRegisterDevice_V3_Ljava_lang_String_Handler ()
		{
			if (cb_registerDevice_V3_Ljava_lang_String_ == null)
				cb_registerDevice_V3_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_RegisterDevice_V3_Ljava_lang_String_);
			return cb_registerDevice_V3_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for registerDevice_V3. It takes one jstring and returns the override's
		/// bool.
		/// </summary>
		static bool n_RegisterDevice_V3_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RegisterDevice_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method registerDevice_V3 with a single string and returns its boolean.
		/// </summary>
		[Register ("registerDevice_V3", "(Ljava/lang/String;)Z", "GetRegisterDevice_V3_Ljava_lang_String_Handler")]
		public virtual unsafe bool RegisterDevice_V3 (string p0)
		{
			if (id_registerDevice_V3_Ljava_lang_String_ == IntPtr.Zero)
				id_registerDevice_V3_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "registerDevice_V3", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_registerDevice_V3_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerDevice_V3", "(Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetReportApplicationActive_V3_JHandler ()
		{
			if (cb_reportApplicationActive_V3_J == null)
				cb_reportApplicationActive_V3_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, bool>) n_ReportApplicationActive_V3_J);
			return cb_reportApplicationActive_V3_J;
		}

		/// <summary>
		/// Java-side entry for reportApplicationActive_V3. The long arrives as a plain 64-bit
		/// value, so there is nothing to convert or release.
		/// </summary>
		static bool n_ReportApplicationActive_V3_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ReportApplicationActive_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method reportApplicationActive_V3 with a long and returns its boolean.
		/// </summary>
		[Register ("reportApplicationActive_V3", "(J)Z", "GetReportApplicationActive_V3_JHandler")]
		public virtual unsafe bool ReportApplicationActive_V3 (long p0)
		{
			if (id_reportApplicationActive_V3_J == IntPtr.Zero)
				id_reportApplicationActive_V3_J = JNIEnv.GetMethodID (class_ref, "reportApplicationActive_V3", "(J)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				// JValue holds the long by value, matching the J in the (J)Z signature. No
				// reference is created, so the finally block frees nothing.
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_reportApplicationActive_V3_J, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportApplicationActive_V3", "(J)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Creates and caches the delegate for the parameterless reportApplicationToBG, whose shape
		/// is only env and this, returning bool.
		/// </summary>
		static Delegate GetReportApplicationToBGHandler ()
		{
			if (cb_reportApplicationToBG == null)
				cb_reportApplicationToBG = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_ReportApplicationToBG);
			return cb_reportApplicationToBG;
		}

		/// <summary>
		/// Java-side entry with no arguments beyond this. It wraps the Java object and returns the
		/// virtual method's bool.
		/// </summary>
		static bool n_ReportApplicationToBG (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ReportApplicationToBG ();
			return __ret;
		}

		/// <summary>
		/// Method ID cache for reportApplicationToBG. It is declared here rather than in the block
		/// at the top, but it works the same way: zero until the first call fills it.
		/// </summary>
		static IntPtr id_reportApplicationToBG;
		[global::Android.Runtime.Register ("reportApplicationToBG", "()Z", "GetReportApplicationToBGHandler")]
		public virtual unsafe bool ReportApplicationToBG ()
		{
			if (id_reportApplicationToBG == IntPtr.Zero)
				id_reportApplicationToBG = JNIEnv.GetMethodID (class_ref, "reportApplicationToBG", "()Z");
			try {

				// With no arguments, the overloads without a JValue array are used. The choice
				// between the virtual and the nonvirtual call follows the same subclass rule as
				// the other wrappers.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_reportApplicationToBG);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportApplicationToBG", "()Z"));
			} finally {
			}
		}

		static Delegate GetReportApplicationToBG_V3_JHandler ()
		{
			if (cb_reportApplicationToBG_V3_J == null)
				cb_reportApplicationToBG_V3_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, bool>) n_ReportApplicationToBG_V3_J);
			return cb_reportApplicationToBG_V3_J;
		}

		/// <summary>
		/// Java-side entry for reportApplicationToBG_V3. It takes a long and returns a bool.
		/// </summary>
		static bool n_ReportApplicationToBG_V3_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ReportApplicationToBG_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method reportApplicationToBG_V3 with a long and returns its boolean. It
		/// is separate from the parameterless reportApplicationToBG above.
		/// </summary>
		[Register ("reportApplicationToBG_V3", "(J)Z", "GetReportApplicationToBG_V3_JHandler")]
		public virtual unsafe bool ReportApplicationToBG_V3 (long p0)
		{
			if (id_reportApplicationToBG_V3_J == IntPtr.Zero)
				id_reportApplicationToBG_V3_J = JNIEnv.GetMethodID (class_ref, "reportApplicationToBG_V3", "(J)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_reportApplicationToBG_V3_J, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportApplicationToBG_V3", "(J)Z"), __args);
			} finally {
			}
		}

		static Delegate GetReportDeviceMessageActionOpen_V3_JHandler ()
		{
			if (cb_reportDeviceMessageActionOpen_V3_J == null)
				cb_reportDeviceMessageActionOpen_V3_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, bool>) n_ReportDeviceMessageActionOpen_V3_J);
			return cb_reportDeviceMessageActionOpen_V3_J;
		}

		/// <summary>
		/// Java-side entry for reportDeviceMessageActionOpen_V3. It takes one long and returns a
		/// bool.
		/// </summary>
		static bool n_ReportDeviceMessageActionOpen_V3_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ReportDeviceMessageActionOpen_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method reportDeviceMessageActionOpen_V3 with a long and returns its
		/// boolean.
		/// </summary>
		[Register ("reportDeviceMessageActionOpen_V3", "(J)Z", "GetReportDeviceMessageActionOpen_V3_JHandler")]
		public virtual unsafe bool ReportDeviceMessageActionOpen_V3 (long p0)
		{
			if (id_reportDeviceMessageActionOpen_V3_J == IntPtr.Zero)
				id_reportDeviceMessageActionOpen_V3_J = JNIEnv.GetMethodID (class_ref, "reportDeviceMessageActionOpen_V3", "(J)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_reportDeviceMessageActionOpen_V3_J, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportDeviceMessageActionOpen_V3", "(J)Z"), __args);
			} finally {
			}
		}

		static Delegate GetReportDevicePushOpenFromButton_JLjava_lang_String_Handler ()
		{
			// The Java method returns void, so the delegate is an Action rather than a Func, and
			// its callback returns nothing to Java.
			if (cb_reportDevicePushOpenFromButton_JLjava_lang_String_ == null)
				cb_reportDevicePushOpenFromButton_JLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long, IntPtr>) n_ReportDevicePushOpenFromButton_JLjava_lang_String_);
			return cb_reportDevicePushOpenFromButton_JLjava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for reportDevicePushOpenFromButton. The long arrives by value, and only
		/// the jstring is copied into a managed string.
		/// </summary>
		static void n_ReportDevicePushOpenFromButton_JLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, long p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ReportDevicePushOpenFromButton (p0, p1);
		}

		/// <summary>
		/// Calls the void Java method reportDevicePushOpenFromButton with a long and a string. The
		/// result is not checked, and any Java exception is left to the JNI call to surface.
		/// </summary>
		[Register ("reportDevicePushOpenFromButton", "(JLjava/lang/String;)V", "GetReportDevicePushOpenFromButton_JLjava_lang_String_Handler")]
		public virtual unsafe void ReportDevicePushOpenFromButton (long p0, string p1)
		{
			if (id_reportDevicePushOpenFromButton_JLjava_lang_String_ == IntPtr.Zero)
				id_reportDevicePushOpenFromButton_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "reportDevicePushOpenFromButton", "(JLjava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				// The long comes first, in slot 0, and the String second, because the signature is
				// (JLjava/lang/String;)V. Swapping the slots would pass the wrong JNI types.
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_reportDevicePushOpenFromButton_JLjava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportDevicePushOpenFromButton", "(JLjava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetReportDevicePushOpenWithAction_V3_JLjava_lang_String_Handler ()
		{
			if (cb_reportDevicePushOpenWithAction_V3_JLjava_lang_String_ == null)
				cb_reportDevicePushOpenWithAction_V3_JLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, IntPtr, bool>) n_ReportDevicePushOpenWithAction_V3_JLjava_lang_String_);
			return cb_reportDevicePushOpenWithAction_V3_JLjava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for reportDevicePushOpenWithAction_V3. It takes a long and a jstring and
		/// returns the override's bool.
		/// </summary>
		static bool n_ReportDevicePushOpenWithAction_V3_JLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, long p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ReportDevicePushOpenWithAction_V3 (p0, p1);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method reportDevicePushOpenWithAction_V3 with a long and a string and
		/// returns its boolean.
		/// </summary>
		[Register ("reportDevicePushOpenWithAction_V3", "(JLjava/lang/String;)Z", "GetReportDevicePushOpenWithAction_V3_JLjava_lang_String_Handler")]
		public virtual unsafe bool ReportDevicePushOpenWithAction_V3 (long p0, string p1)
		{
			if (id_reportDevicePushOpenWithAction_V3_JLjava_lang_String_ == IntPtr.Zero)
				id_reportDevicePushOpenWithAction_V3_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "reportDevicePushOpenWithAction_V3", "(JLjava/lang/String;)Z");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				// Only the String in slot 1 is a reference created here, and it is the only one
				// deleted in finally.
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_reportDevicePushOpenWithAction_V3_JLjava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportDevicePushOpenWithAction_V3", "(JLjava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetReportDevicePushOpen_V3_JHandler ()
		{
			if (cb_reportDevicePushOpen_V3_J == null)
				cb_reportDevicePushOpen_V3_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, bool>) n_ReportDevicePushOpen_V3_J);
			return cb_reportDevicePushOpen_V3_J;
		}

		/// <summary>
		/// Java-side entry for reportDevicePushOpen_V3. It takes one long and returns a bool.
		/// </summary>
		static bool n_ReportDevicePushOpen_V3_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ReportDevicePushOpen_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method reportDevicePushOpen_V3 with a long and returns its boolean.
		/// </summary>
		[Register ("reportDevicePushOpen_V3", "(J)Z", "GetReportDevicePushOpen_V3_JHandler")]
		public virtual unsafe bool ReportDevicePushOpen_V3 (long p0)
		{
			if (id_reportDevicePushOpen_V3_J == IntPtr.Zero)
				id_reportDevicePushOpen_V3_J = JNIEnv.GetMethodID (class_ref, "reportDevicePushOpen_V3", "(J)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_reportDevicePushOpen_V3_J, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reportDevicePushOpen_V3", "(J)Z"), __args);
			} finally {
			}
		}

		static Delegate GetSetAmazon_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// setAmazon returns void, so this handler builds an Action over env, this and two
			// string handles.
			if (cb_setAmazon_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_setAmazon_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetAmazon_Ljava_lang_String_Ljava_lang_String_);
			return cb_setAmazon_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for setAmazon. Both jstrings are copied into managed strings before the
		/// virtual method runs, and nothing is returned.
		/// </summary>
		static void n_SetAmazon_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetAmazon (p0, p1);
		}

		/// <summary>
		/// Calls the void Java method setAmazon with two strings.
		/// </summary>
		[Register ("setAmazon", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSetAmazon_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void SetAmazon (string p0, string p1)
		{
			if (id_setAmazon_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_setAmazon_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAmazon", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// The virtual and nonvirtual choice works as in the other wrappers, but it uses
				// the void call variants because the signature ends in V.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAmazon_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAmazon", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetSetAttributesJSON_Lorg_json_JSONObject_Handler ()
		{
			if (cb_setAttributesJSON_Lorg_json_JSONObject_ == null)
				cb_setAttributesJSON_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SetAttributesJSON_Lorg_json_JSONObject_);
			return cb_setAttributesJSON_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java-side entry for setAttributesJSON. It wraps the JSONObject peer and returns the
		/// override's bool.
		/// </summary>
		static bool n_SetAttributesJSON_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetAttributesJSON (p0);
			return __ret;
		}

		/// <summary>
		/// Passes a JSONObject to the Java method setAttributesJSON and returns its boolean.
		/// </summary>
		[Register ("setAttributesJSON", "(Lorg/json/JSONObject;)Z", "GetSetAttributesJSON_Lorg_json_JSONObject_Handler")]
		public virtual unsafe bool SetAttributesJSON (global::Org.Json.JSONObject p0)
		{
			if (id_setAttributesJSON_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_setAttributesJSON_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "setAttributesJSON", "(Lorg/json/JSONObject;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				// The JSONObject travels by its own handle, so this wrapper frees nothing
				// afterwards.
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_setAttributesJSON_Lorg_json_JSONObject_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAttributesJSON", "(Lorg/json/JSONObject;)Z"), __args);
			} finally {
			}
		}

		static Delegate GetSetAttributesJSON_V3_Lorg_json_JSONObject_Handler ()
		{
			if (cb_setAttributesJSON_V3_Lorg_json_JSONObject_ == null)
				cb_setAttributesJSON_V3_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SetAttributesJSON_V3_Lorg_json_JSONObject_);
			return cb_setAttributesJSON_V3_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java-side entry for setAttributesJSON_V3. It has the same shape as setAttributesJSON but
		/// is registered under a different Java name.
		/// </summary>
		static bool n_SetAttributesJSON_V3_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetAttributesJSON_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Passes a JSONObject to the Java method setAttributesJSON_V3 and returns its boolean. Its
		/// method ID cache is separate from that of setAttributesJSON.
		/// </summary>
		[Register ("setAttributesJSON_V3", "(Lorg/json/JSONObject;)Z", "GetSetAttributesJSON_V3_Lorg_json_JSONObject_Handler")]
		public virtual unsafe bool SetAttributesJSON_V3 (global::Org.Json.JSONObject p0)
		{
			if (id_setAttributesJSON_V3_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_setAttributesJSON_V3_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "setAttributesJSON_V3", "(Lorg/json/JSONObject;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_setAttributesJSON_V3_Lorg_json_JSONObject_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAttributesJSON_V3", "(Lorg/json/JSONObject;)Z"), __args);
			} finally {
			}
		}

		static Delegate GetSetAttributes_V3_Ljava_util_HashMap_Handler ()
		{
			if (cb_setAttributes_V3_Ljava_util_HashMap_ == null)
				cb_setAttributes_V3_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SetAttributes_V3_Ljava_util_HashMap_);
			return cb_setAttributes_V3_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Java-side entry for setAttributes_V3. The HashMap is wrapped as a string-keyed
		/// dictionary of Java objects before the virtual method is called.
		/// </summary>
		static bool n_SetAttributes_V3_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> p0 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetAttributes_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Sends a dictionary from string keys to Java object values to the Java method
		/// setAttributes_V3 and returns its boolean.
		/// </summary>
		[Register ("setAttributes_V3", "(Ljava/util/HashMap;)Z", "GetSetAttributes_V3_Ljava_util_HashMap_Handler")]
		public virtual unsafe bool SetAttributes_V3 (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> p0)
		{
			if (id_setAttributes_V3_Ljava_util_HashMap_ == IntPtr.Zero)
				id_setAttributes_V3_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "setAttributes_V3", "(Ljava/util/HashMap;)Z");
			// The dictionary becomes a Java map reference owned by this method. It is released in
			// finally after the call.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_setAttributes_V3_Ljava_util_HashMap_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAttributes_V3", "(Ljava/util/HashMap;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetSetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_SetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for setQuietTime. It copies three jstrings in order and returns the
		/// override's bool.
		/// </summary>
		static bool n_SetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetQuietTime (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method setQuietTime with three strings and returns its boolean. Its ID
		/// and delegate are cached apart from those of SetQuietTime_V3.
		/// </summary>
		[Register ("setQuietTime", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z", "GetSetQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe bool SetQuietTime (string p0, string p1, string p2)
		{
			if (id_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setQuietTime", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_setQuietTime_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQuietTime", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		static Delegate GetSetTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_ == null)
				cb_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_SetTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_);
			return cb_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Java-side entry for setTags_V3. Both ArrayLists are wrapped as managed string lists
		/// without taking over their references.
		/// </summary>
		static bool n_SetTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p1 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetTags_V3 (p0, p1);
			return __ret;
		}

		/// <summary>
		/// Passes two lists of strings to the Java method setTags_V3 and returns its boolean.
		/// </summary>
		[Register ("setTags_V3", "(Ljava/util/ArrayList;Ljava/util/ArrayList;)Z", "GetSetTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_Handler")]
		public virtual unsafe bool SetTags_V3 (global::System.Collections.Generic.IList<string> p0, global::System.Collections.Generic.IList<string> p1)
		{
			if (id_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "setTags_V3", "(Ljava/util/ArrayList;Ljava/util/ArrayList;)Z");
			// Both lists are converted into references owned by this method, and both are deleted
			// in finally, in the order they were created.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_setTags_V3_Ljava_util_ArrayList_Ljava_util_ArrayList_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTags_V3", "(Ljava/util/ArrayList;Ljava/util/ArrayList;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetTag_V3_Ljava_lang_String_Handler ()
		{
			if (cb_tag_V3_Ljava_lang_String_ == null)
				cb_tag_V3_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Tag_V3_Ljava_lang_String_);
			return cb_tag_V3_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for the one-string tag_V3. It returns the override's JSONObject as a new
		/// local reference.
		/// </summary>
		static IntPtr n_Tag_V3_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Tag_V3 (p0));
			return __ret;
		}

		/// <summary>
		/// One-argument overload of tag_V3. It calls the Java method with a string and returns the
		/// JSONObject it produces.
		/// </summary>
		[Register ("tag_V3", "(Ljava/lang/String;)Lorg/json/JSONObject;", "GetTag_V3_Ljava_lang_String_Handler")]
		public virtual unsafe global::Org.Json.JSONObject Tag_V3 (string p0)
		{
			if (id_tag_V3_Ljava_lang_String_ == IntPtr.Zero)
				id_tag_V3_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "tag_V3", "(Ljava/lang/String;)Lorg/json/JSONObject;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_tag_V3_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "tag_V3", "(Ljava/lang/String;)Lorg/json/JSONObject;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetTag_V3_Ljava_lang_String_Ljava_util_ArrayList_Handler ()
		{
			if (cb_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_ == null)
				cb_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Tag_V3_Ljava_lang_String_Ljava_util_ArrayList_);
			return cb_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Java-side entry for the two-argument tag_V3. The string is copied, the ArrayList is
		/// wrapped, and the JSONObject result is returned as a local reference.
		/// </summary>
		static IntPtr n_Tag_V3_Ljava_lang_String_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p1 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Tag_V3 (p0, p1));
			return __ret;
		}

		/// <summary>
		/// Two-argument overload of tag_V3, taking a string and a list of strings. Its different
		/// JNI signature gives it its own ID and delegate.
		/// </summary>
		[Register ("tag_V3", "(Ljava/lang/String;Ljava/util/ArrayList;)Lorg/json/JSONObject;", "GetTag_V3_Ljava_lang_String_Ljava_util_ArrayList_Handler")]
		public virtual unsafe global::Org.Json.JSONObject Tag_V3 (string p0, global::System.Collections.Generic.IList<string> p1)
		{
			if (id_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "tag_V3", "(Ljava/lang/String;Ljava/util/ArrayList;)Lorg/json/JSONObject;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The String and the list each get a local reference here. Both are released in
			// finally once the JSONObject result has been taken over.
			IntPtr native_p1 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_tag_V3_Ljava_lang_String_Ljava_util_ArrayList_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "tag_V3", "(Ljava/lang/String;Ljava/util/ArrayList;)Lorg/json/JSONObject;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate GetToArray_Lorg_json_JSONArray_Handler ()
		{
			if (cb_toArray_Lorg_json_JSONArray_ == null)
				cb_toArray_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ToArray_Lorg_json_JSONArray_);
			return cb_toArray_Lorg_json_JSONArray_;
		}

		/// <summary>
		/// Java-side entry for toArray. It wraps the JSONArray peer and returns the override's list
		/// of Java objects as a new list reference.
		/// </summary>
		static IntPtr n_ToArray_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONArray p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The element type here is Java.Lang.Object, not string, so the returned ArrayList may
			// hold Java values of any kind.
			IntPtr __ret = global::Android.Runtime.JavaList<global::Java.Lang.Object>.ToLocalJniHandle (__this.ToArray (p0));
			return __ret;
		}

		/// <summary>
		/// Passes a JSONArray to the Java method toArray and returns its ArrayList as a list of
		/// Java.Lang.Object items.
		/// </summary>
		[Register ("toArray", "(Lorg/json/JSONArray;)Ljava/util/ArrayList;", "GetToArray_Lorg_json_JSONArray_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Java.Lang.Object> ToArray (global::Org.Json.JSONArray p0)
		{
			if (id_toArray_Lorg_json_JSONArray_ == IntPtr.Zero)
				id_toArray_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "toArray", "(Lorg/json/JSONArray;)Ljava/util/ArrayList;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned list reference is handed to JavaList<Java.Lang.Object> with
				// TransferLocalRef, so its items are read as Java objects and the wrapper owns the
				// handle.
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList<global::Java.Lang.Object>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_toArray_Lorg_json_JSONArray_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList<global::Java.Lang.Object>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toArray", "(Lorg/json/JSONArray;)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetUnsetAttributesJSON_V3_Lorg_json_JSONObject_Handler ()
		{
			if (cb_unsetAttributesJSON_V3_Lorg_json_JSONObject_ == null)
				cb_unsetAttributesJSON_V3_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_UnsetAttributesJSON_V3_Lorg_json_JSONObject_);
			return cb_unsetAttributesJSON_V3_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java-side entry for unsetAttributesJSON_V3. It wraps the JSONObject peer and returns the
		/// override's bool.
		/// </summary>
		static bool n_UnsetAttributesJSON_V3_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.UnsetAttributesJSON_V3 (p0);
			return __ret;
		}

		/// <summary>
		/// Passes a JSONObject to the Java method unsetAttributesJSON_V3 and returns its boolean.
		/// </summary>
		[Register ("unsetAttributesJSON_V3", "(Lorg/json/JSONObject;)Z", "GetUnsetAttributesJSON_V3_Lorg_json_JSONObject_Handler")]
		public virtual unsafe bool UnsetAttributesJSON_V3 (global::Org.Json.JSONObject p0)
		{
			if (id_unsetAttributesJSON_V3_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_unsetAttributesJSON_V3_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "unsetAttributesJSON_V3", "(Lorg/json/JSONObject;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_unsetAttributesJSON_V3_Lorg_json_JSONObject_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "unsetAttributesJSON_V3", "(Lorg/json/JSONObject;)Z"), __args);
			} finally {
			}
		}

		static Delegate GetUpdateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_UpdateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for updateDeviceFields. It copies three jstrings in parameter order and
		/// returns the override's bool.
		/// </summary>
		static bool n_UpdateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.UpdateDeviceFields (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method updateDeviceFields with three strings and returns its boolean.
		/// </summary>
		[Register ("updateDeviceFields", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z", "GetUpdateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe bool UpdateDeviceFields (string p0, string p1, string p2)
		{
			if (id_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "updateDeviceFields", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_updateDeviceFields_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateDeviceFields", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		static Delegate GetUpdateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_Handler ()
		{
			if (cb_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_ == null)
				cb_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_UpdateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_);
			return cb_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Java-side entry for updateDeviceFieldsViaArrays. The first argument is a string, and the
		/// second and third are ArrayLists wrapped as managed string lists.
		/// </summary>
		static bool n_UpdateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Galmeria.Connection.GalmeriaClient __this = global::Java.Lang.Object.GetObject<global::Com.Galmeria.Connection.GalmeriaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p1 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p2 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.UpdateDeviceFieldsViaArrays (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// Calls the Java method updateDeviceFieldsViaArrays with a string and two lists of strings
		/// and returns its boolean.
		/// </summary>
		[Register ("updateDeviceFieldsViaArrays", "(Ljava/lang/String;Ljava/util/ArrayList;Ljava/util/ArrayList;)Z", "GetUpdateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_Handler")]
		public virtual unsafe bool UpdateDeviceFieldsViaArrays (string p0, global::System.Collections.Generic.IList<string> p1, global::System.Collections.Generic.IList<string> p2)
		{
			if (id_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "updateDeviceFieldsViaArrays", "(Ljava/lang/String;Ljava/util/ArrayList;Ljava/util/ArrayList;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p1);
			// Three local references come from three different conversions: one String and two
			// lists. Each is owned by this method until the finally block below.
			IntPtr native_p2 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p2);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_updateDeviceFieldsViaArrays_Ljava_lang_String_Ljava_util_ArrayList_Ljava_util_ArrayList_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateDeviceFieldsViaArrays", "(Ljava/lang/String;Ljava/util/ArrayList;Ljava/util/ArrayList;)Z"), __args);
			} finally {
				// Releases the String and both list references, whether the Java call returned
				// normally or threw.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

	}
}
