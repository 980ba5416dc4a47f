using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Communicator.Core;
using Communicator.Core.Responses;
using Communicator.Core.RestResponses;
using Newtonsoft.Json;
using Injection = Communicator.Core.RestResponses.Injection;

namespace Communicator.Listener
{
    /// <summary>
    /// The HTTP form of the listener on 127.0.0.1: the request path names the command type, the
    /// body (JSON, optional) holds the command, and the answer is a RestResponses JSON document.
    /// </summary>
    public sealed class LocalHttpServer
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("LocalHttpServer");

        private readonly int _port;
        private readonly CommandProcessor _processor;
        private HttpListener _listener;

        public LocalHttpServer(int port, CommandProcessor processor)
        {
            _port = port;
            _processor = processor;
        }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{_port}/");
            _listener.Start();
            Task.Run(() => ListenProc(_listener));
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        private async Task ListenProc(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception ex)
                {
                    Log.Info($"Http listener stopped: {ex.Message}");
                    return;
                }

                await Answer(context);
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            object response;
            try
            {
                var name = context.Request.Url.AbsolutePath.Trim('/');
                var commandType = typeof(CommandProcessorBase).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
                if (commandType == null)
                {
                    response = new Response(-1, "Unknown command " + name);
                }
                else
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }
                    var cmd = string.IsNullOrWhiteSpace(body)
                        ? Activator.CreateInstance(commandType)
                        : JsonConvert.DeserializeObject(body, commandType, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, ContractResolver = new DynamicContractResolver(string.Empty) });
                    response = ToRestResponse(await _processor.Process(cmd));
                }
            }
            catch (Exception ex)
            {
                response = new Response(-1, ex.Message);
            }

            string json;
            try
            {
                json = JsonConvert.SerializeObject(response, new JsonSerializerSettings
                {
                    ContractResolver = new DynamicContractResolver(context.Request.QueryString["startingWith"] ?? string.Empty)
                });
            }
            catch (Exception ex)
            {
                json = JsonConvert.SerializeObject(new Response(-1, ex.Message));
            }
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object ToRestResponse(object result)
        {
            if (result == null)
                return new Response(-1, "The command failed");

            var hierarchy = result as SceneHierarchy;
            if (hierarchy != null)
                return new HierarchyRestResponse
                {
                    Root = hierarchy.Root,
                    Injections = hierarchy.Injections.Select(i => new Injection { Id = i.Id, Title = i.Title }).ToArray()
                };

            var node = result as SceneNode;
            if (node != null)
                return new ElementRestResponse { Node = node };

            var found = result as FindElementResponse;
            if (found != null)
                return new ElementRestResponse { Result = found.Result, Message = found.Message, Node = found.Node };

            var user = result as UserInfoResponse;
            if (user != null)
                return new UserRestResponse { Result = user.Result, Message = user.Message, UserInfo = user.UserInfo };

            var properties = result as ElementPropertiesResponse;
            if (properties != null)
                return new ElementPropertiesRestResponse { Result = properties.Result, Message = properties.Message, Properties = properties.Properties };

            var ack = result as AckResponse;
            if (ack != null)
                return new Response(ack.Result, ack.Message);

            return result;
        }
    }
}
