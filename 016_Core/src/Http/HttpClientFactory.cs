/*
 * Builds HttpClient instances that share one cached handler chain. The chain starts with a base
 * handler from the handler factory. The proxy configurator wraps it when both sides support
 * proxies, then each delegating handler factory wraps it in enumeration order. A proxy change
 * drops and disposes the cached chain, but only when the handler factory supports proxies; a
 * handler type change always does. The next Create then builds a fresh chain. Clients are created
 * with disposeHandler false, so disposing a client leaves the shared chain alive.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Core.Network;
using XLog;

namespace Core.Http
{
    public class HttpClientFactory : IDisposable
    {
        private readonly Core.Network.IProxyConfigurator _proxyConfigurator;

        private readonly IHttpMessageHandlerFactory _handlerFactory;

        private readonly IHttpSettingsProvider _settingsProvider;

        private readonly IEnumerable<IDelegatingHandlerFactory> _delegatingHandlerFactories;

        private HttpMessageHandler _handler;

        public HttpClientFactory(Core.Network.IProxyConfigurator proxyConfigurator, IHttpMessageHandlerFactory handlerFactory, IHttpSettingsProvider settingsProvider, IEnumerable<IDelegatingHandlerFactory> delegatingHandlerFactories)
        {
            _proxyConfigurator = proxyConfigurator;
            _handlerFactory = handlerFactory;
            _settingsProvider = settingsProvider;
            _delegatingHandlerFactories = delegatingHandlerFactories;
            // These subscriptions stay in place until Dispose removes them.
            _proxyConfigurator.ProxyChanged += this.OnProxyChanged;
            _handlerFactory.HandlerTypeChanged += this.OnHandlerTypeChanged;
        }

        public TimeSpan HttpTimeout
        {
            get
            {
                return _settingsProvider.GetHttpSettings().HttpTimeout;
            }
        }

        private void OnHandlerTypeChanged(string handlerType)
        {
            Log.Info("Disposing handler on handlerType change.", null);
            this.DisposeHandler();
        }

        private void DisposeHandler()
        {
            // The field is cleared before the old handler is disposed, so the next GetHandler
            // builds a new chain instead of handing out the disposed one.
            HttpMessageHandler handler = _handler;
            _handler = null;
            handler?.Dispose();
        }

        /// <summary>
        /// Only unsubscribes from both change events; the cached handler is left as it is.
        /// </summary>
        public void Dispose()
        {
            _proxyConfigurator.ProxyChanged -= this.OnProxyChanged;
            _handlerFactory.HandlerTypeChanged -= this.OnHandlerTypeChanged;
        }

        public HttpClient Create()
        {
            return new HttpClient(this.GetHandler(), false)
            {
                Timeout = this.HttpTimeout
            };
        }

        public HttpClient Create(DelegatingHandler handler)
        {
            // Replaces any InnerHandler the caller set with the shared chain, so the caller's
            // handler runs first on every request.
            handler.InnerHandler = this.GetHandler();
            return new HttpClient(handler, false)
            {
                Timeout = this.HttpTimeout
            };
        }

        protected virtual HttpMessageHandler GetHandler()
        {
            // Lazily builds and caches the chain; the first call after DisposeHandler creates a
            // new one.
            return _handler = _handler ?? CreateHandler();
        }

        private HttpMessageHandler CreateHandler()
        {
            Log.Info("Creating handler.", null);
            HttpMessageHandler handler = _handlerFactory.Create();
            // Proxy setup needs support from both the configurator and the handler factory;
            // otherwise the base handler is used unchanged.
            if (_proxyConfigurator.IsProxySupported && _handlerFactory.IsProxySupported)
            {
                handler = _proxyConfigurator.Configure(handler);
            }
            // Each factory wraps the result of the previous one, so the last factory in the
            // sequence becomes the outermost handler.
            foreach (IDelegatingHandlerFactory factory in _delegatingHandlerFactories)
            {
                handler = factory.Create(handler);
            }
            return handler;
        }

        private void OnProxyChanged()
        {
            if (!_handlerFactory.IsProxySupported)
            {
                Log.Info("Ignoring proxy change.", null);
                return;
            }
            Log.Info("Disposing handler on proxy change.", null);
            this.DisposeHandler();
        }

        private static readonly Logger Log = LogManager.Default.GetLogger("HttpClientFactory", null);
    }
}
