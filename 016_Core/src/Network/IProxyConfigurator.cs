/*
 * Selects an explicit or system proxy, announces changes, and applies the setting by configuring a
 * message handler.
 */
using System;
using System.Net.Http;

namespace Core.Network
{
	public interface IProxyConfigurator
	{
		event Action ProxyChanged;
		bool IsProxySupported { get; }
		bool IsSystemProxy { get; }
		void UseProxy(string proxyAddress);
		void UseSystemProxy();
		HttpMessageHandler Configure(HttpMessageHandler handler);
	}
}
