using System;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.App;
using Java.Lang;

namespace Com.Galmeria.Asyncs.Alias {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.asyncs.alias']/interface[@name='DeviceAliasCallback']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/alias/DeviceAliasCallback", "", "Com.Galmeria.Asyncs.Alias.IDeviceAliasCallbackInvoker")]
	public interface IDeviceAliasCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/interface[@name='DeviceAliasCallback']/method[@name='ClearAliasCacheCallback' and count(parameter)=1 and parameter[1][@type='java.lang.Boolean']]"
		[Register ("ClearAliasCacheCallback", "(Ljava/lang/Boolean;)V", "GetClearAliasCacheCallback_Ljava_lang_Boolean_Handler:Com.Galmeria.Asyncs.Alias.IDeviceAliasCallbackInvoker, Galmeria.v2.7.1")]
		void ClearAliasCacheCallback (global::Java.Lang.Boolean p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/interface[@name='DeviceAliasCallback']/method[@name='GetAliasCallback' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("GetAliasCallback", "(Ljava/lang/String;)V", "GetGetAliasCallback_Ljava_lang_String_Handler:Com.Galmeria.Asyncs.Alias.IDeviceAliasCallbackInvoker, Galmeria.v2.7.1")]
		void GetAliasCallback (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/interface[@name='DeviceAliasCallback']/method[@name='RemoveAliasCallback' and count(parameter)=1 and parameter[1][@type='java.lang.Boolean']]"
		[Register ("RemoveAliasCallback", "(Ljava/lang/Boolean;)V", "GetRemoveAliasCallback_Ljava_lang_Boolean_Handler:Com.Galmeria.Asyncs.Alias.IDeviceAliasCallbackInvoker, Galmeria.v2.7.1")]
		void RemoveAliasCallback (global::Java.Lang.Boolean p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.alias']/interface[@name='DeviceAliasCallback']/method[@name='SetAliasCallback' and count(parameter)=1 and parameter[1][@type='java.lang.Boolean']]"
		[Register ("SetAliasCallback", "(Ljava/lang/Boolean;)V", "GetSetAliasCallback_Ljava_lang_Boolean_Handler:Com.Galmeria.Asyncs.Alias.IDeviceAliasCallbackInvoker, Galmeria.v2.7.1")]
		void SetAliasCallback (global::Java.Lang.Boolean p0);

	}
}
