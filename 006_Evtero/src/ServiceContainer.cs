using System;
using System.Collections.Generic;

namespace Evtero
{
	/// <summary>
	/// Game-wide services keyed by type.
	/// </summary>
	public class ServiceContainer : IServiceProvider
	{
		private readonly Dictionary<Type, object> _services = new Dictionary<Type, object> ();

		public void AddService (Type serviceType, object service)
		{
			_services [serviceType] = service;
		}

		public object GetService (Type serviceType)
		{
			object service;
			_services.TryGetValue (serviceType, out service);
			return service;
		}
	}
}
