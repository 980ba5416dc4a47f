using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Core.Http;
using Core.Network;
using Xunit;

namespace Game.Tests.Core
{
    public class HttpTests
    {
        private class Request
        {
            public readonly string cmd = "GET_USER_INFO";
            public string user_id = "7";
            public string name = "a b&c";
            public string session_id;
            public const string Ignored = "const";
        }

        private class Settings : IHttpSettingsProvider
        {
            public HttpSettings GetHttpSettings() => new HttpSettings { HttpTimeout = TimeSpan.FromSeconds(10) };
        }

        [Fact]
        public void PostPutsFieldsInTheFormBodyAndGetInTheUri()
        {
            var post = new HttpRequest(HttpMethod.Post, "http://h/api", new Request());
            Assert.Equal("http://h/api", post.Uri);
            Assert.Equal("cmd=GET_USER_INFO&user_id=7&name=a%20b%26c", post.Query);
            Assert.Equal("application/x-www-form-urlencoded", post.GetContent().Headers.ContentType.MediaType);

            var get = new HttpRequest(HttpMethod.Get, "http://h/api?v=1", new Request());
            Assert.Equal("http://h/api?v=1&cmd=GET_USER_INFO&user_id=7&name=a%20b%26c", get.Uri);
            Assert.Null(get.GetContent());
        }

        [Fact]
        public void AQueryValueKeepsItsEqualsSigns()
        {
            var pairs = UriUtil.ParseQueryString("app://open?coupon_token=YWJj==&sig=a=b");

            Assert.Equal("YWJj==", pairs["coupon_token"]);
            Assert.Equal("a=b", pairs["sig"]);
        }

        [Fact]
        public async Task ServiceSendsTheFormAndReportsTheServersAnswerOrItsFailure()
        {
            int port;
            using (var probe = new TcpListener(IPAddress.Loopback, 0))
            {
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var bodies = new List<string>();
            var serving = Task.Run(async () =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var context = await listener.GetContextAsync();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        bodies.Add(await reader.ReadToEndAsync());
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
                    var answer = Encoding.UTF8.GetBytes("{\"result\":1}");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });
            try
            {
                var factory = new HttpClientFactory(new ProxyConfiguratorStub(), new HttpClientHandlerFactory(), new Settings(), new IDelegatingHandlerFactory[0]);
                var service = new HttpService(factory.Create, new HttpThrottler(true, 1));

                var ok = await service.GetStringResponse(HttpMethod.Post, $"http://127.0.0.1:{port}/api", new Request());
                Assert.True(ok.IsSuccessful);
                Assert.Equal("{\"result\":1}", ok.GetResult());

                var failed = await service.GetStringResponse(HttpMethod.Post, $"http://127.0.0.1:{port}/fail", new Request());
                Assert.True(failed.IsFailed);
                Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
                Assert.Throws<System.Net.Http.HttpRequestException>(() => failed.GetResult());

                await serving;
                Assert.Equal("cmd=GET_USER_INFO&user_id=7&name=a%20b%26c", bodies[0]);

                service.Dispose();
                Assert.True((await service.GetStringResponse(HttpMethod.Get, $"http://127.0.0.1:{port}/api")).IsCanceled);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
