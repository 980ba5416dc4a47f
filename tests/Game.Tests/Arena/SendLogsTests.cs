using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using BRITEVEX.Arena.Dev;
using BRITEVEX.Shared;
using XLog;
using Xunit;

namespace Game.Tests.Arena
{
    /// <summary>
    /// The support upload of the app's logs, sent as the about popup sends it.
    /// </summary>
    [Collection("App start")]
    public class SendLogsTests
    {
        /// <summary>
        /// The log collector: keeps each uploaded log, joined from its parts.
        /// </summary>
        private sealed class LogCollector : HttpMessageHandler
        {
            public readonly List<string> Logs = new List<string>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var log = new MemoryStream();
                foreach (var part in (MultipartFormDataContent)request.Content)
                {
                    var name = part.Headers.ContentDisposition.Name.Trim('"');
                    if (name.StartsWith("log") && name.EndsWith("_0") && log.Length > 0)
                    {
                        Logs.Add(Encoding.UTF8.GetString(log.ToArray()));
                        log = new MemoryStream();
                    }
                    if (name.StartsWith("log"))
                    {
                        await part.CopyToAsync(log);
                    }
                }
                Logs.Add(Encoding.UTF8.GetString(log.ToArray()));
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("Log #7") };
            }
        }

        [Fact]
        public void TheUploadHasTheLastTwoRunsWholeLogs()
        {
            using (var server = new global::GameServer.Server())
            {
                var port = server.Start(0);
                var collector = new LogCollector();
                Task<string> send = null;
                for (var run = 1; run <= 3; run++)
                {
                    RootFlowTests.RunApp(port, (game, names) =>
                    {
                        if (send == null && game.Bootstrapper.Container != null)
                        {
                            LogManager.Default.GetLogger("SendLogsTests").Info("Run {0} started", run);
                            if (run < 3)
                            {
                                return true;
                            }
                            send = SendLogs(game.Bootstrapper.Container);
                        }
                        return send != null && send.IsCompleted;
                    }, register: builder => builder.RegisterType<LogSender>()
                        .WithParameter(TypedParameter.From<Func<HttpClient>>(() => new HttpClient(collector))));
                }

                Assert.Equal("Log #7", send.Result);
                Assert.Equal(2, collector.Logs.Count);
                Assert.All(collector.Logs, log => Assert.Contains("Logging initialized", log.Split('\n')[0]));
                Assert.Contains("Run 2 started", collector.Logs[0]);
                Assert.Contains("Run 3 started", collector.Logs[1]);
                Assert.DoesNotContain("Run 1 started", string.Concat(collector.Logs));
            }
        }

        private static async Task<string> SendLogs(ILifetimeScope container)
        {
            var controller = await container.Resolve<ControllerFactory>().CreateEx<SendLogsController>().BuildAsync();
            return await controller.SendLogsAsync();
        }
    }
}
