using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.App;
using Java.Lang;

namespace Com.Galmeria.Listeners {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria.listeners']/interface[@name='OnTaskCompleted']"
	[global::Android.Runtime.Register ("com/galmeria/listeners/OnTaskCompleted", "", "Com.Galmeria.Listeners.IOnTaskCompletedInvoker")]
	public interface IOnTaskCompleted : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria.listeners']/interface[@name='OnTaskCompleted']/method[@name='onTaskCompleted' and count(parameter)=0]"
		[Register ("onTaskCompleted", "()V", "GetOnTaskCompletedHandler:Com.Galmeria.Listeners.IOnTaskCompletedInvoker, Galmeria.v2.7.1")]
		void OnTaskCompleted ();

	}
}
