/*
 * Plays one SoundResource's shared audio buffer on a pooled source voice. DoPlay takes a reference
 * on the buffer, subscribes a buffer-end callback and queues the buffer. At each buffer end, the
 * callback re-queues the buffer while Looping is set and otherwise reports the finish. DoStop
 * unsubscribes, stops the voice, returns it to the VoiceManager and releases the buffer reference.
 */
using System.Threading;
using Evtero.Audio;
using Evtero.Dev;
using Evtero.Utils;

namespace Evtero.AudioPlayers
{
    public class SoundPlayer : AbstractPlayer
    {
        private AudioBuffer _buffer;
        private SourceVoice _sourceVoice;
        private System.Action _callback;

        public SoundResource SoundResource;

        public SoundPlayer(AudioSupport support, IMarshaller marshaller) : base(support, marshaller)
        {
        }

        protected void BufferEndCallBack(CancellationToken token)
        {
            // Looping is read at every buffer end, so clearing it mid-play ends playback after the
            // current pass.
            if (Looping)
            {
                _sourceVoice.EnqueBuffer(_buffer);
            }
            else
            {
                DoPlayingFinish(token);
            }
        }

        protected override SourceVoice PrepareVoice()
        {
            if (SoundResource == null)
            {
                return null;
            }
            // Null when the pool is full or the device creates no voice, which makes Play return
            // false.
            return _sourceVoice = VoiceManager.AllocateSourceVoice(SoundResource.Format);
        }

        protected override void DoPlay(CancellationToken token)
        {
            _buffer = SoundResource.AudioBuffer;
            _buffer.AddReference();
            _callback = () => BufferEndCallBack(token);
            _sourceVoice.BufferEnd += _callback;
            _sourceVoice.EnqueBuffer(_buffer);
            _sourceVoice.Play();
        }

        protected override void DoStop()
        {
            
            _sourceVoice.BufferEnd -= _callback;
            _sourceVoice.Stop();
            VoiceManager.FreeAudioVoice(_sourceVoice);
            _buffer.Release();
        }

        protected override void DoPause()
        {
            _sourceVoice.Pause();
        }

        protected override void DoResume()
        {
            _sourceVoice.Resume();
        }
    }
}
