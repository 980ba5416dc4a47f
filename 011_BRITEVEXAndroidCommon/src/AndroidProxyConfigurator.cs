/*
 * Decides which HTTP proxy HttpClient handlers use. A custom address set by UseProxy wins;
 * otherwise it uses the system proxy, read from Android at construction and refreshed whenever the
 * connection manager reports a change. Configure walks a handler chain down to its
 * HttpClientHandler and sets the proxy there. The constructor subscribes to the manager's
 * ProxyChanged event, and Dispose removes that subscription.
 */
using System;
using System.Net;
using System.Net.Http;
using SF.Common.Network;
using Core.Network;
using BRITEVEX.Shared;

namespace BRITEVEX.Android.Common
{
    public class AndroidProxyConfigurator : IProxyConfigurator, IDisposable
    {
        static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("AndroidProxyConfigurator");

        readonly INetworkConnectionManager _networkConnectionManager;

        WebProxy _systemProxy;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action ProxyChanged = () => { };

        WebProxy _customProxy;
        bool _isSystemProxy;

        public AndroidProxyConfigurator(global::Android.Content.Context context, INetworkConnectionManager networkConnectionManager)
        {
            var proxyAddress = AndroidConnectionManager.GetProxySettings(context);

            var host = proxyAddress.Item1;
            var port = proxyAddress.Item2;

            try
            {
                // An empty host or port -1 means no system proxy; a host that WebProxy cannot turn
                // into a URI also leaves none.
                _systemProxy = !string.IsNullOrEmpty(host) && port != -1
                                   ? new WebProxy(host, port)
                                   : null;
            }
            catch (UriFormatException)
            {
                _systemProxy = null;
            }

            _networkConnectionManager = networkConnectionManager;
            _networkConnectionManager.ProxyChanged += OnProxyChanged;
        }

        public void Dispose()
        {
            _networkConnectionManager.ProxyChanged -= OnProxyChanged;
        }

        void OnProxyChanged(string host, int port)
        {
            Log.Info(string.Format("ProxyChanged(string host = \"{0}\", int port = {1})", host ?? "(null)", port), null);

            try
            {
                _systemProxy = !string.IsNullOrEmpty(host) && port != -1
                                   ? new WebProxy(host, port)
                                   : null;
            }
            catch (UriFormatException)
            {
                // On a malformed address the previous system proxy stays in place and listeners
                // are not notified.
                return;
            }

            ProxyChanged();
        }

        public bool IsProxySupported
        {
            get { return true; }
        }

        public bool IsSystemProxy
        {
            get
            {
                // False until UseSystemProxy is called, even though Configure already falls back
                // to the system proxy whenever no custom one is set.
                return _isSystemProxy;
            }
        }

        public void UseProxy(string proxyAddress)
        {
            _isSystemProxy = false;
            _customProxy = new WebProxy(proxyAddress);
        }

        public void UseSystemProxy()
        {
            _isSystemProxy = true;
            _customProxy = null;
        }

        public HttpMessageHandler Configure(HttpMessageHandler handler)
        {
            var webProxy = _customProxy ?? _systemProxy;
            if (webProxy != null)
                return Configure(handler, webProxy);

            return handler;
        }

        HttpMessageHandler Configure(HttpMessageHandler handler, IWebProxy proxy)
        {
            if (handler is HttpClientHandler)
            {
                var httpHandler = (HttpClientHandler) handler;
                // A proxy already present on the handler is kept. HttpClientHandler throws
                // InvalidOperationException when its properties change after it has sent a
                // request; that exception is logged and ignored.
                if (httpHandler.Proxy == null)
                {
                    try
                    {
                        httpHandler.Proxy = proxy;
                    }
                    catch (InvalidOperationException ex)
                    {
                        Log.Debug("Failed to set proxy, seems like handler already have sent any requests.", ex);
                    }
                }
            }
            else if (handler is DelegatingHandler)
            {
                var delegatingHandler = (DelegatingHandler) handler;
                if (delegatingHandler.InnerHandler != null)
                {
                    // Recurses through nested DelegatingHandlers; any other handler type is
                    // returned with no proxy set.
                    delegatingHandler.InnerHandler = Configure(delegatingHandler.InnerHandler, proxy);
                }
            }
            return handler;
        }
    }
}
