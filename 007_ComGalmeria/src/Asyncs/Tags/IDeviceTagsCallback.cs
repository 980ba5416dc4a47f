using System;
using System.Collections.Generic;
using Android.Runtime;
using System.Collections;
using Android.Views;
using Android.OS;
using Android.App;
using Java.Lang;

namespace Com.Galmeria.Asyncs.Tags {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/tags/DeviceTagsCallback", "", "Com.Galmeria.Asyncs.Tags.IDeviceTagsCallbackInvoker")]
	public interface IDeviceTagsCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']/method[@name='ClearTagsCacheCallback' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("ClearTagsCacheCallback", "(Z)V", "GetClearTagsCacheCallback_ZHandler:Com.Galmeria.Asyncs.Tags.IDeviceTagsCallbackInvoker, Galmeria.v2.7.1")]
		void ClearTagsCacheCallback (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']/method[@name='GetAppTagsCallback' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList&lt;java.lang.String&gt;']]"
		[Register ("GetAppTagsCallback", "(Ljava/util/ArrayList;)V", "GetGetAppTagsCallback_Ljava_util_ArrayList_Handler:Com.Galmeria.Asyncs.Tags.IDeviceTagsCallbackInvoker, Galmeria.v2.7.1")]
		void GetAppTagsCallback (global::System.Collections.Generic.IList<string> p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']/method[@name='GetDeviceTagsCallback' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList&lt;java.lang.String&gt;']]"
		[Register ("GetDeviceTagsCallback", "(Ljava/util/ArrayList;)V", "GetGetDeviceTagsCallback_Ljava_util_ArrayList_Handler:Com.Galmeria.Asyncs.Tags.IDeviceTagsCallbackInvoker, Galmeria.v2.7.1")]
		void GetDeviceTagsCallback (global::System.Collections.Generic.IList<string> p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']/method[@name='RemoveDeviceTagsCallback' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("RemoveDeviceTagsCallback", "(Z)V", "GetRemoveDeviceTagsCallback_ZHandler:Com.Galmeria.Asyncs.Tags.IDeviceTagsCallbackInvoker, Galmeria.v2.7.1")]
		void RemoveDeviceTagsCallback (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.tags']/interface[@name='DeviceTagsCallback']/method[@name='SetDeviceTagsCallback' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("SetDeviceTagsCallback", "(Z)V", "GetSetDeviceTagsCallback_ZHandler:Com.Galmeria.Asyncs.Tags.IDeviceTagsCallbackInvoker, Galmeria.v2.7.1")]
		void SetDeviceTagsCallback (bool p0);

	}
}
