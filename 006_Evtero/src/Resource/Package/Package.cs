/*
 * Abstract resource container that subclasses implement by resource type and entry name. The
 * generic helpers forward to the `Type`-based methods. `ReadResource<T>` uses an `as` cast, so it
 * returns null whenever the result is not a `T`.
 */
using System;
using Evtero.Graphics;

namespace Evtero.Resource.Package
{
	public abstract class Package : Disposable
	{
		public T ReadResource<T>(string name) where T : class
		{
			return ReadResource(typeof(T), name) as T;
		}

		public abstract Object ReadResource(Type type, String name);

		public string[] GetEntries<T>()
		{
			return GetEntries(typeof(T));
		}

		public abstract string[] GetEntries(Type type);
	}
}
