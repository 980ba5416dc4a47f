using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Core.Http;
using Newtonsoft.Json;

namespace SF.Common.EventStreaming
{
    /// <summary>
    /// Posts each batch of events as a JSON array to the event-streaming service.
    /// </summary>
    public class EventSender : IEventSender
    {
        private readonly HttpClientFactory _httpClientFactory;
        private readonly string _url;

        public EventSender(HttpClientFactory httpClientFactory, string url)
        {
            _httpClientFactory = httpClientFactory;
            _url = url;
        }

        public async Task Send(IReadOnlyList<IDictionary<string, object>> events)
        {
            using (var client = _httpClientFactory.Create())
            using (var content = new StringContent(JsonConvert.SerializeObject(events), Encoding.UTF8, "application/json"))
            using (var response = await client.PostAsync(_url, content).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
