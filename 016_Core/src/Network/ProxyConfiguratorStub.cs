/*
 * Proxy configurator for platforms without proxy support: IsProxySupported is false and the other
 * proxy members throw NotSupportedException, so callers must check IsProxySupported first. Only
 * the ProxyChanged event works; FireProxyChanged raises it, and its empty default handler keeps
 * the raise from hitting null.
 */
using System;
using System.Net.Http;

namespace Core.Network
{
    public class ProxyConfiguratorStub : IProxyConfigurator
    {
        public bool IsProxySupported
        {
            get { return false; }
        }

        public bool IsSystemProxy
        {
            get { throw new NotSupportedException(); }
        }

        public void UseProxy(string proxyAddress)
        {
            throw new NotSupportedException();
        }

        public void UseSystemProxy()
        {
            throw new NotSupportedException();
        }

        public HttpMessageHandler Configure(HttpMessageHandler handler)
        {
            throw new NotSupportedException();
        }

        public event Action ProxyChanged = delegate { };

        public void FireProxyChanged()
        {
            ProxyChanged();
        }
    }
}
