/*
 * Concrete subclass of the abstract Configuration, used to wrap an existing Java Configuration
 * object from its handle; it forwards the handle and ownership mode to the base constructor and
 * reports its own type as ThresholdType.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Com.Galmeria {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.galmeria']/class[@name='Configuration']"
	[global::Android.Runtime.RegisterAttribute ("com/galmeria/Configuration", DoNotGenerateAcw=true)]
	internal partial class ConfigurationInvoker : Configuration {

		public ConfigurationInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {
		}

		/// <summary>
		/// With this type reported, GetType() equals ThresholdType for invoker instances, so
		/// ServerConfiguration_V3 makes a normal virtual call into the Java object.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (ConfigurationInvoker); }
		}

	}
}
#pragma warning restore 1591
