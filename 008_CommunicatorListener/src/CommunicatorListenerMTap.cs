/*
 * Serves commands over TCP. Run binds a listening socket on all IPv4 addresses, starts a
 * long-running task that accepts one client at a time, and also starts a local HTTP server backed
 * by the same CommandProcessor. Each connection carries a stream of serialized objects: each one
 * is passed to the processor, and its result, or a NullResponse when the result is null, is
 * serialized back, until reading or writing throws and the loop returns to Accept. StopListener
 * closes the listener and current stream, cancels the token, stops the HTTP server and waits for
 * the task. Run and StopListener share a lock, but the listen task replaces _socket and _stream
 * without it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Communicator.Core;
using Communicator.Core.Responses;
using Evtero;
using Polenter.Serialization;

namespace Communicator.Listener
{
    public sealed class CommunicatorListenerMTap : CommunicatorListenerBase
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("CommunicatorListenerMTap");
        private const int RetryCount = 10;
        private const int RetryTimeout = 2000;
        private readonly CommandProcessor _processor;
        private Socket _socketListener;
        /// <summary>
        /// One serializer handles both reading requests and writing responses, and Run replaces it
        /// on every start.
        /// </summary>
        private SharpSerializer _binaryFormatter;

        private LocalHttpServer _httpServer;

        private CancellationTokenSource _tokenSource;
        private Task _listenTask;
        /// <summary>
        /// Keeps Run and StopListener from interleaving with each other.
        /// </summary>
        private object _lock = new object();
        private Socket _socket;
        /// <summary>
        /// Holds the current client's stream, so StopListener can dispose it and break a blocked
        /// read.
        /// </summary>
        private NetworkStream _stream;

        public CommunicatorListenerMTap(CommandProcessor processor)
        {
            _processor = processor;
            _binaryFormatter = CommandTypeNameConverter.CreateSerializer();
        }
        
        public void StartHttpService()
        {
            Log.Trace("StartHttpService");
            // The HTTP server uses port 8090 and forwards requests to the same processor as the
            // TCP path.
            _httpServer = new LocalHttpServer(8090, _processor);
            _httpServer.Start();
        }

        public void StopHttpService()
        {
            Log.Trace("StopHttpService");
            // Null-conditional, so stopping before starting or stopping twice does nothing.
            _httpServer?.Stop();
            _httpServer = null;
        }

        public override async void Run()
        {
            Log.Trace("Run enter");

            lock (_lock)
            {

                try
                {
                    _socketListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Only binds here; Listen is called inside ListenProc.
                    _socketListener.Bind(new IPEndPoint(IPAddress.Any, Networking.TcpPort));
                    _socketListener.Blocking = true;

                    _binaryFormatter = CommandTypeNameConverter.CreateSerializer();
                    _tokenSource = new CancellationTokenSource();

                    CancellationToken ct = _tokenSource.Token;

                    // LongRunning suits ListenProc, which blocks in Accept. The token is passed
                    // only to StartNew, so the loop ends when closing the listener makes Accept
                    // throw.
                    _listenTask = Task.Factory.StartNew(ListenProc, ct, TaskCreationOptions.LongRunning,
                        TaskScheduler.Default);
                    StartHttpService();

                    Log.Trace($"Run exit: _listenTask status = {_listenTask.Status}");
                }
                catch (Exception ex)
                {
                    // A failed bind, such as a port already in use, is logged and swallowed, and
                    // no listen task starts.
                    Log.Error("Run: Some issue", ex);
                }
            }
        }

        public void StopListener()
        {
            lock (_lock)
            {
                // Closing first makes a blocked Accept throw, and disposing the stream makes a
                // blocked Deserialize throw, so both loops unwind.
                _socketListener.Close();
                _stream?.Dispose();
                _tokenSource?.Cancel();
                try
                {
                    StopHttpService();
                    Task.WaitAny(_listenTask);
                }
                catch (AggregateException e)
                {
                    Console.WriteLine("\nAggregateException thrown with the following inner exceptions:");
                    // Display information about each exception. 
                    foreach (var v in e.InnerExceptions)
                    {
                        if (v is TaskCanceledException)
                            Console.WriteLine("   TaskCanceledException: Task {0}",
                                ((TaskCanceledException) v).Task.Id);
                        else
                            Console.WriteLine("   Exception: {0}", v.GetType().Name);
                    }

                    Console.WriteLine();
                }
                finally
                {
                    // Runs whether or not the wait threw, so a later Run starts with a fresh token
                    // source.
                    _tokenSource?.Dispose();
                    _tokenSource = null;
                }
            }
        }

        private async void ListenProc()
        {
            try
            {
                Log.Trace("Start soket listener");

                // A backlog of 1 lets one connection queue while another is being served.
                _socketListener.Listen(1);

                while (true)
                {
                    Log.Info("Before accept soket listener");
                    _socket = _socketListener.Accept(); //BLOCKING!!!!
                    Log.Info($"After soket accepted, Connected={_socket.Connected}");

                    // Passing true gives the stream ownership of the socket, so disposing the
                    // stream also closes the client connection.
                    _stream = new NetworkStream(_socket, FileAccess.ReadWrite, true);

                    try
                    {
                        while (true)
                        {
                            // Blocks until a whole object arrives. End of stream or malformed data
                            // throws, which ends this client.
                            object obj = _binaryFormatter.Deserialize(_stream);

                            object res = await ProcessCmd(obj) ?? new NullResponse();
                            using (var ms = new MemoryStream())
                            {
                                _binaryFormatter.Serialize(res, ms);

                                Log.Info($"Payload to send={ms.Length} bytes");

                                // Rewinds after Serialize, since copying from the end position
                                // would send nothing.
                                ms.Position = 0;
                                await ms.CopyToAsync(_stream);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        OnErrorOccured(ex);

                        Log.Error("Some issue with accepted soket", ex);

                        // Runs the finally block, then goes back to Accept for the next client.
                        continue;
                    }
                    finally
                    {
                        _stream?.Dispose();
                        _stream = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when Listen or Accept throws, including after StopListener has closed
                // the listener.
                Log.Error("Couldnt start listening.", ex);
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
                // Sitting in finally, this runs whether Process returns or throws.
                await SwitchContext.To(TaskScheduler.Default);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // All cleanup touches managed sockets, so it runs only on the Dispose path and not
            // from the finalizer.
            if (disposing)
            {
                StopListener();
                _socketListener.Dispose();
            }
        }

        ~CommunicatorListenerMTap()
        {
            Dispose(false);
        }
    }
}
