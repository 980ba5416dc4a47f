/*
 * Drives one source voice through a small state machine: Initial to Playing, Playing and Paused
 * back and forth, then Stopped, with Disposed set at disposal. Play only starts from Initial. It
 * asks the subclass for a voice, routes the voice to the current category's submix, applies the
 * volume and calls DoPlay with a fresh cancellation token. Stop cancels that token before DoStop
 * so late finish callbacks are ignored. State changes happen under StateLock, and DoPlayingFinish
 * sends end-of-playback handling through the IMarshaller.
 */
using System;
using System.Threading;
using Evtero.Audio;
using Evtero.Dev;

namespace Evtero.AudioPlayers
{
    public abstract class AbstractPlayer : AudioObject
    {

        public event Action PlayingFinished;

        public readonly VoiceManager VoiceManager;
        public readonly SubmixVoiceManager SubmixVoiceManager;
        public bool Looping;

        /// <summary>
        /// Guards the Play, Pause, Resume, Stop and dispose transitions; it is protected so
        /// subclasses can share it.
        /// </summary>
        protected readonly object StateLock;

        private readonly IMarshaller _marshaller;

        private VoiceCategory _voiceCategory;
        private SubmixVoice _submixVoice;
        private SourceVoice _audioVoice;
        private CancellationTokenSource _cancellationTokenSource;
        private PlayerState _state;

        private float _volume;

        protected abstract SourceVoice PrepareVoice();

        protected abstract void DoPlay(CancellationToken token);

        protected abstract void DoStop();

        protected abstract void DoPause();

        protected abstract void DoResume();

        protected AbstractPlayer(AudioSupport support, IMarshaller marshaller) : base(support.AudioDevice)
        {
            VoiceManager = support.VoiceManager;
            SubmixVoiceManager = support.SubmixVoiceManager;
            _marshaller = marshaller;
            Looping = false;
            StateLock = new object();
            _volume = 1;
            VoiceCategory = VoiceCategory.None;
        }

        public VoiceCategory VoiceCategory
        {
            get
            {
                return _voiceCategory;
            }
            set
            {
                if (_voiceCategory != value)
                {
                    _voiceCategory = value;
                    // The submix is looked up once per change, and an unregistered category gives
                    // null. A change takes effect at the next Play; a voice already playing keeps
                    // its output.
                    _submixVoice = SubmixVoiceManager.GetVoice(_voiceCategory);
                }
            }
        }

        public bool Play()
        {
            lock (StateLock)
            {
                if (_state == PlayerState.Initial)
                {
                    // PrepareVoice may return null, for example when the voice pool is full. State
                    // then stays Initial and Play returns false.
                    _audioVoice = PrepareVoice();
                    
                    if (_audioVoice != null)
                    {
                        _state = PlayerState.Playing;
                        _audioVoice.OutputVoice = _submixVoice;
                        _audioVoice.Volume = _volume;
                        // DoPlayingFinish captures this token, so a finish from this run is
                        // dropped once Stop has cancelled it.
                        _cancellationTokenSource = new CancellationTokenSource();
                        DoPlay(_cancellationTokenSource.Token);
                        return true;
                    }
                }

            }
            return false;
        }

        public void Pause()
        {
            lock (StateLock)
            {
                if (_state == PlayerState.Playing)
                {
                    _state = PlayerState.Paused;
                    DoPause();
                }
            }
        }

        public void Resume()
        {
            lock (StateLock)
            {
                if (_state == PlayerState.Paused)
                {
                    _state = PlayerState.Playing;
                    DoResume();
                }
            }
        }

        public void Stop()
        {
            lock (StateLock)
            {
                // Stopping from Initial, Stopped or Disposed does nothing, so repeated Stop calls
                // are harmless.
                if (_state != PlayerState.Initial && _state != PlayerState.Disposed && _state != PlayerState.Stopped)
                {
                    _state = PlayerState.Stopped;
                    // Cancelling before DoStop means any finish already marshalled sees the
                    // cancelled token and neither stops again nor raises PlayingFinished.
                    _cancellationTokenSource.Cancel();
                    DoStop();
                    _cancellationTokenSource.Dispose();
                    _audioVoice = null;
                }
            }
        }

        public float Volume
        {
            get { return _volume; }
            set
            {
                if (_volume != value)
                {
                    _volume = value;
                    // Copied to a local because Stop may set _audioVoice to null on another
                    // thread, and this setter does not take StateLock.
                    var audioVoice = _audioVoice;
                    if (audioVoice != null)
                    {
                        audioVoice.Volume = _volume;
                    }
                }
            }
        }

        public PlayerState State
        {
            get
            {
                return _state;
            }
        }

        protected void DoPlayingFinish(CancellationToken token)
        {
            // The finish runs asynchronously on the marshaller's target; the token check inside
            // drops it if this run was stopped in the meantime.
            _marshaller.MarshalAsync(() =>
                                    {
                                        if (!token.IsCancellationRequested)
                                        {
                                            // Stop runs before PlayingFinished, so handlers
                                            // already see the player as Stopped.
                                            Stop();
                                            if (PlayingFinished != null)
                                            {
                                                PlayingFinished();
                                            }
                                            Log.WriteLine("{0} playing finished", GetType().Name);
                                        }
                                    });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop releases the voice first. Marking Disposed afterwards blocks any later Play
                // and makes Stop do nothing.
                Stop();
                lock (StateLock)
                {
                    _state = PlayerState.Disposed;
                }
            }
        }
    }

}
