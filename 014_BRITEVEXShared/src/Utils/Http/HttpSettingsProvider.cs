/*
 * Supplies fixed HTTP settings: a 10-second timeout with compression off. The object is built once
 * and the same one is returned on every call, so a CompressedHttpClientHandler fed by this
 * provider never requests compression.
 */
using System;
using System.Net.Http;
using Core.Http;

namespace BRITEVEX.Shared.Utils.Http
{
    public class HttpSettingsProvider : IHttpSettingsProvider
    {
        private HttpSettings _settingsSource;

        public HttpSettingsProvider()
        {
            _settingsSource = new HttpSettings
            {
                HttpTimeout = TimeSpan.FromSeconds(10),
                IsCompressionEnabled = false
            };
        }

        public HttpSettings GetHttpSettings()
        {
            return _settingsSource;
        }
    }
}
