/*
 * Puts a precaching circular buffer between a source stream and the base video player. At
 * initialization a pumper copies chunks from BufferedStream into a WaitableCircularBuffer, and a
 * PrecacheBufferedStream reading that buffer becomes the base Stream. Buffer-state, end and error
 * callbacks are marshalled to the game with MarshalAsync before they change state or raise events.
 * While IsBuffering is true CanUpdate is false, so updates pause until the buffer reports Full.
 */
using System;
using System.IO;
using Evtero.Models;
using Evtero.Utils;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class VideoBufferedStreamingSceneObject : VideoStreamingSceneObject
    {
        CircularBufferPumper _pumper;
        bool _isBuffering;
        bool _stopped;
        public readonly Reference<Stream> BufferedStream;
        public int BufferCapacity;
        public int ChunkSize;
        public int TailSize;
        public int Edge;
        #region events
        public event Action<Exception> ExceptionOccured;
        public event Action StreamEnded;
        public event Action<bool> BufferingChanged;
        #endregion
        #region properties
        public bool IsBuffering
        {
            get
            {
                return _isBuffering;
            }
            private set
            {
                // BufferingChanged fires only when the value actually changes, so repeated Empty
                // or Full reports raise it once.
                if (_isBuffering != value)
                {
                    _isBuffering = value;
                    if (BufferingChanged != null)
                        BufferingChanged(_isBuffering);
                }
            }
        }
        public bool Stopped
        {
            get
            {
                return _stopped;
            }
        }
        #endregion
        #region lifecycle
        public VideoBufferedStreamingSceneObject(Game game)
            : base(game)
        {
            BufferedStream = new Reference<Stream>();
            // TailSize and Edge copy ChunkSize's value now, so changing ChunkSize later does not
            // move them; all four are read in OnInitialize and must be set before it.
            BufferCapacity = 524288;
            ChunkSize = 4096;
            TailSize = ChunkSize;
            Edge = ChunkSize;
        }
        #endregion
        #region update loop
        protected override bool CanUpdate
        {
            get
            {
                return base.CanUpdate && !_isBuffering;
            }
        }
        #endregion
        #region initialization
        protected override void OnInitialize()
        {
            // Without a BufferedStream nothing is wrapped and the base initializes with whatever
            // Stream it already holds.
            if (BufferedStream.Value != null)
            {
                var buffer = new WaitableCircularBuffer(BufferCapacity);
                var precache = new PrecacheBufferedStream(TailSize, Edge, buffer);
                _pumper = new CircularBufferPumper(ChunkSize, BufferedStream.Value, buffer);
                precache.ExceptionOccured += Stream_ExceptionOccured;
                precache.StreamEnded += Stream_StreamEnded;
                precache.BufferStateChanged += Stream_BufferStateChanged;
                // The wrapper is assigned before base.OnInitialize so the base starts from the
                // precaching stream.
                Stream.ReAssign(precache);
            }
            base.OnInitialize();
        }
        void Stream_BufferStateChanged(BufferState state)
        {
            // Only Empty and Full change IsBuffering; any other state is ignored.
            switch (state)
            {
                case BufferState.Empty:
                    this.Game.MarshalAsync(() =>
                                           {
                                               IsBuffering = true;
                                           });
                    break;
                case BufferState.Full:
                    this.Game.MarshalAsync(() =>
                                           {
                                               IsBuffering = false;
                                           });
                    break;
            }
        }
        protected override void OnDeinitialize()
        {
            // The pumper is disposed before the base teardown, and Stream is cleared only after
            // it.
            if (_pumper != null)
            {
                _pumper.Dispose();
            }
            base.OnDeinitialize();
            Stream.ReAssign(null);
        }
        void Stream_StreamEnded(PrecacheBufferedStream stream)
        {
            // Unsubscribing first lets the end be handled once per stream; the marshalled action
            // marks the object stopped, clears Paused and IsBuffering, then raises StreamEnded.
            stream.StreamEnded -= Stream_StreamEnded;
            this.Game.MarshalAsync(() =>
                                   {
                                       _stopped = true;
                                       Paused = false;
                                       IsBuffering = false;
                                       if (StreamEnded != null)
                                           StreamEnded();
                                   });
        }
        void Stream_ExceptionOccured(PrecacheBufferedStream stream, Exception obj)
        {
            // Handled like the stream end: detach, then on the game side mark stopped, clear
            // Paused and IsBuffering, and pass the exception to ExceptionOccured.
            stream.ExceptionOccured -= Stream_ExceptionOccured;
            this.Game.MarshalAsync(() =>
                                   {
                                       _stopped = true;
                                       Paused = false;
                                       IsBuffering = false;
                                       if (ExceptionOccured != null)
                                           ExceptionOccured(obj);
                                   });
        }
        #endregion
        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the source reference is released here; the pumper is disposed in
                // OnDeinitialize.
                BufferedStream.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
