using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

using Communicator.Core;

using Evtero;

using Polenter.Serialization;
using Communicator.Core.Commands.UI;

namespace Communicator.Listener
{
    public sealed class CommunicatorListener: CommunicatorListenerBase
    {
        public event Action Connected = () => { };
        public event Action Disconnected = () => { };

        public CommunicatorListener(CommandProcessor processor)
        {
            _processor = processor;
            _binaryFormatter = CommandTypeNameConverter.CreateSerializer();
        }

        private const int RetryCount = 10;
        private const int RetryTimeout = 2000;

        private readonly CommandProcessor _processor;

        private Socket _socketListenner;

        private readonly SharpSerializer _binaryFormatter;

        public override async void Run()
        {
            int tryCount = 0;
            do
            {
                try
                {
                    _socketListenner = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    _socketListenner.Bind(new IPEndPoint(IPAddress.Any, Networking.TcpPort));
                    _socketListenner.Blocking = true;

                    await Task.Factory.StartNew(ListenProc, TaskCreationOptions.LongRunning);

                    return;
                }
                catch
                {
                }

                tryCount++;

                await Task.Delay(RetryTimeout);
            } while (tryCount < RetryCount);
        }

        private async void ListenProc()
        {
            try
            {
                _socketListenner.Listen(1);

                while (true)
                {
                    Connected();
                    Socket remoteSocket = _socketListenner.Accept();
                    NetworkStream ns = new NetworkStream(remoteSocket, FileAccess.ReadWrite, true);
                    try
                    {
                        while (true)
                        {
                            object cmd = _binaryFormatter.Deserialize(ns);
                            object rsp = await ProcessCmd(cmd) ?? new Core.Responses.NullResponse();
                            MemoryStream ms = new MemoryStream();

                            _binaryFormatter.Serialize(rsp, ms);

                            ms.Position = 0;
                            await ms.CopyToAsync(ns);
                        }
                    }
                    catch (Exception e)
                    {
                        OnErrorOccured(e);
                        ns.Dispose();
                    }

                    Disconnected();
                }
            }
            catch (Exception)
            {
                Disconnected();
            }
        }

        private async Task<object> ProcessCmd(object cmd)
        {
            try
            {
                return await _processor.Process(cmd);
            }
            finally
            {
                await SwitchContext.To(TaskScheduler.Default);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_socketListenner != null)
                {
                    _socketListenner.Dispose();
                }
            }
        }

        ~CommunicatorListener()
        {
            Dispose(false);
        }

    }
}
