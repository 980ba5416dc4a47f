/*
 * Pools source voices per PCM format and caps how many are in use at once. AllocateSourceVoice
 * reuses a voice from the format's queue or asks the device for a new one, and counts it as used.
 * FreeAudioVoice puts a voice back in its queue and lowers the count. Every voice created here
 * stays in the managed list until disposed, when its Disposed handler removes it from the list and
 * from all queues. A single lock object guards all of this state.
 */
using System.Collections.Generic;
using Evtero.Dev;
using Evtero.Utils;

namespace Evtero.Audio
{
    public class VoiceManager : Disposable
    {
        /// <summary>
        /// Formats are matched with PcmFormatComparer, so that comparer decides which formats share
        /// a pool.
        /// </summary>
        private static readonly PcmFormatComparer PcmFormatComparer = StaticSingleton<PcmFormatComparer>.Instance;

        public readonly IAudioDevice AudioDevice;

        private readonly int _maxVoicesCount;
        private readonly Dictionary<PcmFormat, Queue<SourceVoice>> _audioVoicesMap;
        /// <summary>
        /// Every voice created here, whether free or in use; Dispose disposes each of them.
        /// </summary>
        private readonly List<SourceVoice> _managedVoices;
        private readonly object _lockObject;
        /// <summary>
        /// Number of voices handed out and not yet freed; it is compared with _maxVoicesCount
        /// before each allocation.
        /// </summary>
        private int _usedVoicesCount;

        public VoiceManager(IAudioDevice audioDevice, int maxVoicesCount)
        {
            AudioDevice = audioDevice;
            _lockObject = new object();
            _maxVoicesCount = maxVoicesCount;
            _audioVoicesMap = new Dictionary<PcmFormat, Queue<SourceVoice>>(PcmFormatComparer);
            _managedVoices = new List<SourceVoice>();
        }

        public IReadOnlyList<SourceVoice> ManagedVoices
        {
            get { return _managedVoices; }
        }

        public int UsedVoicesCount
        {
            get { return _usedVoicesCount; }
        }

        public SourceVoice AllocateSourceVoice(PcmFormat format)
        {
            lock (_lockObject)
            {
                // At the cap, no voice is created or reused: with a maximum of 8 and 8 in use, the
                // ninth call gets null.
                if (_usedVoicesCount < _maxVoicesCount)
                {
                    Queue<SourceVoice> queue;

                    if (!_audioVoicesMap.TryGetValue(format, out queue))
                    {
                        queue = new Queue<SourceVoice>();
                        // The queue is created before any voice exists for the format, so every
                        // voice allocated here later finds its queue in FreeAudioVoice.
                        _audioVoicesMap.Add(format, queue);
                    }

                    SourceVoice voice;

                    if (queue.Count == 0)
                    {
                        voice = AudioDevice.CreateSourceVoice(format);
                        // When the device returns null, the method returns null and leaves the
                        // used count unchanged.
                        if (voice != null)
                        {
                            voice.Disposed += OnVoiceDisposed;
                            _managedVoices.Add(voice);
                            Log.WriteLine("Create source voice");
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        voice = queue.Dequeue();
                    }

                    _usedVoicesCount++;

                    return voice;
                }
                Log.WriteLine("No free source for playing");
                return null;
            }
        }

        public void FreeAudioVoice(SourceVoice voice)
        {
            lock (_lockObject)
            {
                Queue<SourceVoice> queue;
                // A voice whose format has no queue here is not pooled, and the used count stays
                // unchanged.
                if (_audioVoicesMap.TryGetValue(voice.Format, out queue))
                {
                    queue.Enqueue(voice);
                    _usedVoicesCount--;
                }
            }
        }

        /// <summary>
        /// Drops the voice from the managed list and from any format queue, so a disposed voice
        /// is not handed out again.
        /// </summary>
        private void OnVoiceDisposed(SourceVoice voice)
        {
            voice.Disposed -= OnVoiceDisposed;
            lock (_lockObject)
            {
                _managedVoices.Remove(voice);
                foreach (Queue<SourceVoice> queue in _audioVoicesMap.Values)
                {
                    // Rotates each queue once through its current count, re-enqueuing every entry
                    // except the disposed voice; the others keep their order.
                    int count = queue.Count;
                    for (int i = 0; i < count; i++)
                    {
                        SourceVoice queued = queue.Dequeue();
                        if (queued != voice)
                            queue.Enqueue(queued);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                for (int i = 0; i < _managedVoices.Count; i++)
                {
                    // The handler is removed before disposing, so disposal cannot call
                    // OnVoiceDisposed and shrink _managedVoices while this index loop walks it.
                    _managedVoices[i].Disposed -= OnVoiceDisposed;
                    _managedVoices[i].Dispose();
                }
            }
        }
    }
}
