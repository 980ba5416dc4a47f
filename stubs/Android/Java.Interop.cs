// Stand-in for the Xamarin.Android host (Mono.Android): Java.Interop's EventHelper, which joins
// .NET events to the one Java listener a binding sets.
using System;
using Android.Runtime;

namespace Java.Interop
{
	public static class EventHelper
	{
		/// <summary>
		/// The first handler makes the implementor and sets it as the listener; later handlers join it.
		/// </summary>
		public static void AddEventHandler<TInterface, TImplementor> (ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor == null ? null : (TImplementor) implementor.Target;
			if (impl == null) {
				impl = creator ();
				implementor = new WeakReference (impl, true);
				setListener (impl);
			}
			add (impl);
		}

		/// <summary>
		/// Once the last handler leaves, the listener is unset and the implementor dropped.
		/// </summary>
		public static void RemoveEventHandler<TInterface, TImplementor> (ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor == null ? null : (TImplementor) implementor.Target;
			if (impl == null)
				return;
			remove (impl);
			if (empty (impl)) {
				unsetListener (impl);
				impl.Dispose ();
				implementor = null;
			}
		}
	}
}
