using System;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.App;
using Java.Lang;

namespace Com.Galmeria.Asyncs.Optout {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.asyncs.optout']/interface[@name='OptOutCallback']"
	[global::Android.Runtime.Register ("com/galmeria/asyncs/optout/OptOutCallback", "", "Com.Galmeria.Asyncs.Optout.IOptOutCallbackInvoker")]
	public interface IOptOutCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.asyncs.optout']/interface[@name='OptOutCallback']/method[@name='GetOptOutResult' and count(parameter)=2 and parameter[1][@type='com.galmeria.Galmeria.OptOutValues'] and parameter[2][@type='java.lang.Boolean']]"
		[Register ("GetOptOutResult", "(Lcom/galmeria/Galmeria$OptOutValues;Ljava/lang/Boolean;)V", "GetGetOptOutResult_Lcom_galmeria_Galmeria_OptOutValues_Ljava_lang_Boolean_Handler:Com.Galmeria.Asyncs.Optout.IOptOutCallbackInvoker, Galmeria.v2.7.1")]
		void GetOptOutResult (global::Com.Galmeria.GalmeriaService.OptOutValues p0, global::Java.Lang.Boolean p1);

	}
}
