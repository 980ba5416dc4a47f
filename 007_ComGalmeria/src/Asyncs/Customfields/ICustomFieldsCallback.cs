using System;
using System.Collections.Generic;
using Android.Runtime;
using System.Collections;
using Android.Views;
using Android.OS;
using Android.App;
using Java.Lang;

namespace Com.Galmeria.Asyncs.Customfields {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/interface[@name='CustomFieldsCallback']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/customfields/CustomFieldsCallback", "", "Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallbackInvoker")]
	public interface ICustomFieldsCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/interface[@name='CustomFieldsCallback']/method[@name='GetCustomFielsCallback' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList&lt;java.lang.String&gt;']]"
		[Register ("GetCustomFielsCallback", "(Ljava/util/ArrayList;)V", "GetGetCustomFielsCallback_Ljava_util_ArrayList_Handler:Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallbackInvoker, Galmeria.v2.7.1")]
		void GetCustomFielsCallback (global::System.Collections.Generic.IList<string> p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.customfields']/interface[@name='CustomFieldsCallback']/method[@name='SetCustomFieldCallback' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("SetCustomFieldCallback", "(Z)V", "GetSetCustomFieldCallback_ZHandler:Com.Galmeria.Asyncs.Customfields.ICustomFieldsCallbackInvoker, Galmeria.v2.7.1")]
		void SetCustomFieldCallback (bool p0);

	}
}
