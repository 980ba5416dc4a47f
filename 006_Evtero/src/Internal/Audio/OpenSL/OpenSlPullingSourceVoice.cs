/*
 * Feeds queued PCM buffers to one OpenSL player one at a time. The head of _buffers is the buffer
 * currently set on the player: enqueuing into an empty queue hands it over at once, and the
 * device's polling thread calls CheckBufferStatus, which on a finished state drops the head and
 * hands over the next. Playback control and volume go through the owning device.
 */
using System;
using System.Collections.Generic;
using Evtero.Audio;
using Evtero.Audio.VolumeBasedMixVoices;
using Evtero.Internal.NativeBindings.OpenSL;
using Thread = System.Threading.Thread;

namespace Evtero.Internal.Audio.OpenSL
{
    public class OpenSlPullingSourceVoice : VolumeBasedSourceVoice
    {
        internal readonly IntPtr Player;
        private readonly Queue<OpenSlAudioBuffer> _buffers;
        internal float NativeVolume = 1;

        public OpenSlPullingSourceVoice(OpenSlPullingAudioDevice device, PcmFormat format, IntPtr player)
            : base(device, format)
        {
            _buffers = new Queue<OpenSlAudioBuffer>();
            Player = player;
            // Applies the base class's current Volume through the device, which also multiplies in
            // the master volume.
            device.SetVolume(Player, Volume);
        }

        internal void CheckBufferStatus()
        {
            var bufferFinishing = false;
            OpenSlAudioBuffer bufferToPlay = null;
            // Runs on the polling thread while DoEnqueBuffer and DoStop run on the caller's
            // thread, so all three lock _buffers.
            lock (_buffers)
            {
                var state = OpenSlPullingAudioDevice.CheckBufferStatus(Player);
                // A finish state with an empty queue, as after DoStop, is ignored, so no buffer
                // end is reported without a queued buffer.
                if (state == SL.BufferState.SL_PLAYSTATE_BUFFER_FINISH &&
                    _buffers.Count > 0)
                {
                    bufferFinishing = true;
                    _buffers.Dequeue();
                    if (_buffers.Count > 0)
                    {
                        bufferToPlay = _buffers.Peek();
                    }
                }
            }

            // The native call and DoBufferEnd run after the lock is released.
            if (bufferToPlay != null)
                ((OpenSlPullingAudioDevice)AudioDevice).SetBuffer(Player, bufferToPlay.Data, bufferToPlay.DataSize);
            if (bufferFinishing)
                DoBufferEnd();
        }

        protected override void DoEnqueBuffer(AudioBuffer buffer)
        {
            lock (_buffers)
            {
                if (_buffers.Count == 0)
                {
                    var openSLBuffer = (OpenSlAudioBuffer)buffer;
                    ((OpenSlPullingAudioDevice)AudioDevice).SetBuffer(Player, openSLBuffer.Data, openSLBuffer.DataSize);
                }
                _buffers.Enqueue((OpenSlAudioBuffer)buffer);
            }
        }

        protected override void DoPlay()
        {
            ((OpenSlPullingAudioDevice)AudioDevice).Play(Player);
        }

        protected override void DoPause()
        {
            ((OpenSlPullingAudioDevice)AudioDevice).Pause(Player);
        }

        protected override void DoResume()
        {
            ((OpenSlPullingAudioDevice)AudioDevice).Play(Player);
        }

        protected override void DoStop()
        {
            ((OpenSlPullingAudioDevice)AudioDevice).Stop(Player);
            lock (_buffers)
            {
                _buffers.Clear();
            }
        }

        protected override void SetVolumeToSource(float volume)
        {
            // Kept so the device can reapply it when the master volume changes.
            NativeVolume = volume;
            ((OpenSlPullingAudioDevice)AudioDevice).SetVolume(Player, NativeVolume);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((OpenSlPullingAudioDevice)AudioDevice).DoneSlPlayer(Player);
            }
            base.Dispose(disposing);
        }
    }
}
