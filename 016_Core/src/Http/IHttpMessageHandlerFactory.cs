/*
 * Creates HTTP message handlers, switches handler type by name and announces type changes.
 */
using System;

namespace Core.Http
{
	public interface IHttpMessageHandlerFactory
	{
		event Action<string> HandlerTypeChanged;
		bool IsProxySupported { get; }
		System.Net.Http.HttpMessageHandler Create();
		void SetHandlerType(string handlerType);
	}
}
