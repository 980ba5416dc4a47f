/*
 * Source voice that outputs nothing but reproduces playback timing. DoEnqueBuffer queues buffers
 * under a lock. DoPlay starts a long-running task that dequeues one buffer at a time, waits as
 * long as its bytes would take to play, then calls DoBufferEnd. The wait loop reads State to
 * honour pauses. DoStop cancels the task, waits for it to exit and empties the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evtero.Audio.NullAudio
{
    public class NullSourceVoice : SourceVoice
    {

        /// <summary>
        /// Shared between the caller's thread and the play task; every access locks on the queue
        /// itself.
        /// </summary>
        private readonly Queue<AudioBuffer> _audioBuffers;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _playingTask;

        public NullSourceVoice(NullAudioDevice device, PcmFormat format) : base(device, format)
        {
            _audioBuffers = new Queue<AudioBuffer>();
        }

        private Task EmulatePlay(CancellationToken token)
        {
            return Task.Factory.StartNew(
                () =>
                    {
                        while (true)
                        {
                            if (token.IsCancellationRequested)
                            {
                                return;
                            }

                            AudioBuffer audioBuffer = null;
                            lock (_audioBuffers)
                            {
                                if (_audioBuffers.Count > 0)
                                {
                                    audioBuffer = _audioBuffers.Dequeue();
                                }
                            }

                            // With nothing queued, the task polls every millisecond instead of
                            // ending, so buffers enqueued later still play.
                            if (audioBuffer == null)
                            {
                                Thread.Sleep(1);
                                continue;
                            }

                            // Play time in ms is bytes × 1000 / bytes per second. For example,
                            // 88200 bytes of 16-bit stereo at 22050 Hz gives 88200000 / 88200 =
                            // 1000 ms. Multiplying before dividing keeps integer precision.
                            int bufferPlayTime = ((NullAudioBuffer)audioBuffer).PcmDataSize * 1000 / (Format.SampleRate * (Format.Bits / 8) * Format.Channels);

                            // Milliseconds taken from the full UTC tick count, so the timing
                            // holds across midnight.
                            double ticks = DateTime.UtcNow.Ticks / (double)TimeSpan.TicksPerMillisecond;
                            // last holds the previous poll's time, so each paused interval can be
                            // added to the start time.
                            double last = ticks;
                            while (true)
                            {
                                if (token.IsCancellationRequested)
                                {
                                    return;
                                }
                                double now = DateTime.UtcNow.Ticks / (double)TimeSpan.TicksPerMillisecond;
                                int diff = (int)(now - ticks);
                                if (State == SourceVoiceState.Paused)
                                {
                                    // While paused, the start time is pushed forward by the
                                    // time spent paused, so the pause does not count toward the
                                    // buffer's length.
                                    ticks += now - last;
                                }
                                else if (diff >= bufferPlayTime)
                                {
                                    break;
                                }
                                last = now;

                                Thread.Sleep(1);
                            }

                            // Runs on the play task's thread, once for each buffer whose time has
                            // elapsed.
                            DoBufferEnd();

                        }
                    }, CancellationToken.None, TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
        }

        protected override void DoEnqueBuffer(AudioBuffer buffer)
        {
            lock (_audioBuffers)
            {
                _audioBuffers.Enqueue(buffer);
            }
        }

        protected override void DoPlay()
        {
            // A new token source for each play; DoStop disposes it and sets the field back to
            // null.
            _cancellationTokenSource = new CancellationTokenSource();
            _playingTask = EmulatePlay(_cancellationTokenSource.Token);
        }

        /// <summary>
        /// Pause and resume need no action here, because the play task reads State on each poll and
        /// stops counting time while paused.
        /// </summary>
        protected override void DoResume()
        {
        }

        protected override void DoPause()
        {

        }

        protected override void DoStop()
        {
            // The null check lets DoStop run before any DoPlay, or twice in a row.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                // Waiting for the task to exit ensures no further DoBufferEnd fires once DoStop
                // returns.
                _playingTask.Wait();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
            lock (_audioBuffers)
            {
                _audioBuffers.Clear();
            }
        }

        protected override void SetOutputVoice(SubmixVoice oldVoice, SubmixVoice newVoice)
        {
        }

        protected override void SetVolume(float volume)
        {
        }
    }
}
