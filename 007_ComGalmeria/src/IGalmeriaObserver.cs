using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.App;
using Java.Lang;

namespace Com.Galmeria {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.galmeria']/interface[@name='GalmeriaObserver']"
	[global::Android.Runtime.Register ("com/galmeria/GalmeriaObserver", "", "Com.Galmeria.IGalmeriaObserverInvoker")]
	public interface IGalmeriaObserver : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/interface[@name='GalmeriaObserver']/method[@name='onGeoRegistrationFailure' and count(parameter)=0]"
		[Register ("onGeoRegistrationFailure", "()V", "GetOnGeoRegistrationFailureHandler:Com.Galmeria.IGalmeriaObserverInvoker, Galmeria.v2.7.1")]
		void OnGeoRegistrationFailure ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/interface[@name='GalmeriaObserver']/method[@name='onMessagesUpdateCompleted' and count(parameter)=0]"
		[Register ("onMessagesUpdateCompleted", "()V", "GetOnMessagesUpdateCompletedHandler:Com.Galmeria.IGalmeriaObserverInvoker, Galmeria.v2.7.1")]
		void OnMessagesUpdateCompleted ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/interface[@name='GalmeriaObserver']/method[@name='onRegistrationCompleted' and count(parameter)=0]"
		[Register ("onRegistrationCompleted", "()V", "GetOnRegistrationCompletedHandler:Com.Galmeria.IGalmeriaObserverInvoker, Galmeria.v2.7.1")]
		void OnRegistrationCompleted ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.galmeria']/interface[@name='GalmeriaObserver']/method[@name='onRegistrationFailure' and count(parameter)=0]"
		[Register ("onRegistrationFailure", "()V", "GetOnRegistrationFailureHandler:Com.Galmeria.IGalmeriaObserverInvoker, Galmeria.v2.7.1")]
		void OnRegistrationFailure ();

	}
}
