/*
 * Hands out a new HttpClientHandler on each Create and always reports proxy support.
 * SetHandlerType does nothing, and nothing here raises HandlerTypeChanged, so this factory never
 * causes a listener to rebuild its handler.
 */
using System;
using System.Net.Http;
using XLog;

namespace Core.Http
{
    public class HttpClientHandlerFactory : IHttpMessageHandlerFactory
    {
        public event Action<string> HandlerTypeChanged = delegate
        {
        };

        public bool IsProxySupported
        {
            get
            {
                return true;
            }
        }

        public HttpMessageHandler Create()
        {
            Log.Info("Creating new HttpClientHandler", null);
            return new HttpClientHandler();
        }

        public void SetHandlerType(string handlerType)
        {
        }

        private static readonly Logger Log = LogManager.Default.GetLogger("HttpClientHandlerFactory", null);
    }
}
