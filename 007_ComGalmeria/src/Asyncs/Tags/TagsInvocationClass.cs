/*
 * Managed peer for a Java class with a parameterless constructor. The Java class handle is
 * resolved by name on first access and then cached. The constructor either keeps a handle that is
 * already set or creates the Java object, choosing between the subclass path and this class's own
 * constructor.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Com.Galmeria.Asyncs.Tags {
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/asyncs/tags/TagsInvocationClass", DoNotGenerateAcw=true)]
	public partial class TagsInvocationClass : global::Java.Lang.Object {
		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass with the ref argument stores the resolved handle in java_class_handle, so the
		/// lookup by name happens on first access and later reads reuse it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/galmeria/asyncs/tags/TagsInvocationClass", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TagsInvocationClass); }
		}

		/// <summary>
		/// Used when an existing Java object is wrapped; transfer says whether this peer takes over
		/// javaReference.
		/// </summary>
		protected TagsInvocationClass (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public TagsInvocationClass  () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means this peer is already bound to a Java object, so creating
			// another would orphan one.
			if (Handle != IntPtr.Zero) {
				return;
			}
			try {

				// A managed subclass must build an instance of its own Java type, found from the
				// managed Type, so that overrides in that subclass are reachable from Java.
				if (GetType () != typeof (TagsInvocationClass)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Constructor ID "<init>" with "()V" is looked up once and reused by later
				// constructions.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The handle is attached between the start and finish steps, so the peer is bound
				// before the Java constructor completes.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			}
			finally {
			}
		}

#pragma warning disable 0169
		static IntPtr id_cleanDeviceTagsCacheAsync_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;
		static IntPtr id_getApplicationTagsAsync_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;
		static IntPtr id_getDeviceTagsAsync_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_;
		static IntPtr id_removeDeviceTagsAsync_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_Ljava_util_ArrayList_;
		static IntPtr id_setDeviceTagsAsync_Lcom_galmeria_asyncs_tags_DeviceTagsCallback_Ljava_util_ArrayList_;
#pragma warning restore 0169

	}
}
#pragma warning restore 1591
