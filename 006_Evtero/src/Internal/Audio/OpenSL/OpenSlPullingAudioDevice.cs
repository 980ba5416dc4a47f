/*
 * Drives OpenSL ES playback by polling instead of callbacks: the constructor creates the native
 * engine and a mastering voice, then starts a background thread that every 5 ms asks each source
 * voice whether its player finished a buffer. Source voices call back into the device's player
 * methods, which wrap the SL bindings. The mastering volume is multiplied into each player's
 * native volume whenever either changes. Dispose stops and joins the thread before releasing the
 * engine.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Evtero.Audio;
using Evtero.Audio.VolumeBasedMixVoices;
using Evtero.Internal.NativeBindings.OpenSL;
using Evtero.Utils;
using Thread = System.Threading.Thread;

namespace Evtero.Internal.Audio.OpenSL
{
    public class OpenSlPullingAudioDevice : AbstractAudioDevice
    {
        private readonly Thread _thread;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly IntPtr _engine;

        public OpenSlPullingAudioDevice()
        {
            SL.CreateEngine(out _engine);
            MasteringVoice = new VolumeBasedMasteringVoice(this);
            MasteringVoice.VolumeChanged += MasteringVoice_VolumeChange;

            _cancellationTokenSource = new CancellationTokenSource();
            _thread = new Thread( () =>
            {
                Pooling(AllAudioVoices, _cancellationTokenSource.Token);
            });
            _thread.Start();
        }

        void MasteringVoice_VolumeChange(float obj)
        {
            // Takes the same lock as the polling loop, so the list cannot change during either
            // pass; each player is recomputed from its stored NativeVolume times the new master
            // volume.
            lock (AllAudioVoices)
                for (var i = 0; i < AllAudioVoices.Count; i++)
                {
                    var sourceVoice = (OpenSlPullingSourceVoice)AllAudioVoices[i];
                    SetVolume(sourceVoice.Player, sourceVoice.NativeVolume);
                }
        }
        public void DoneSlPlayer(IntPtr player)
        {
            SL.PlayerDone(player);
        }

        public void SetBuffer(IntPtr player, IntPtr data, int size)
        {
            SL.SetBuffer(player, data, size);
        }

        public virtual void Play(IntPtr player)
        {
            SL.Play(player);
        }

        public virtual void Pause(IntPtr player)
        {
            SL.Pause(player);
        }

        public virtual void Stop(IntPtr player)
        {
            SL.Stop(player);
            SL.ClearQueue(player);
        }

        public void SetVolume(IntPtr player, float volume)
        {
            volume *= MasteringVoice.Volume;
        
            // Converts linear gain to millibels, the OpenSL ES volume unit: 20·log10 gives
            // decibels, times 100 gives millibels. Example: 0.5 at master 1.0 gives log10(0.5) ≈
            // -0.301, so about -602. A gain of 0 gives negative infinity, clamped to
            // short.MinValue; gains above 1 clamp to 0.
            var vol = (float)(Math.Log10(volume) * 20 * 100);
        
            vol = MathHelper.Clamp(vol, short.MinValue, 0);
            SL.SetVolume(player, (short) vol);
        }


        public override AudioDeviceInfo Info
        {
            get
            {
                return new AudioDeviceInfo
                    {
                        RenderingApi = RenderingApi.OpenSl,
                    };
            }
        }

        protected override SourceVoice CreateSourceVoiceInternal(PcmFormat format)
        {
            OpenSlPullingSourceVoice voice = null;
            IntPtr player;
            // OpenSL ES sample rates are in milliHertz, so 44100 Hz is passed as 44100000.
            SL.CreatePlayer(_engine, out player, format.Channels, (SL.SampleFormat)format.Bits,
                            (SL.SamplingRate) (format.SampleRate *1000));

            // If no player was created, player stays zero and null is returned instead of a voice.
            if (player != IntPtr.Zero)
            {
                SL.RegisterFinishBufferCallback(player);
                voice = new OpenSlPullingSourceVoice(this, format, player);
            }
            return voice;
        }

        public override SubmixVoice CreateSubmixVoice()
        {
            return new VolumeBasedSubmixVoice(this);
        }

        public override AudioBuffer CreateAudioBuffer(int size)
        {
            return new OpenSlAudioBuffer(size);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _cancellationTokenSource.Cancel();
                // Join waits for the loop to see cancellation, so the thread no longer touches
                // voices or the token when the token source and engine are released.
                _thread.Join();
                _cancellationTokenSource.Dispose();
                SL.EngineDone(_engine);
            }
        }

        internal static SL.BufferState CheckBufferStatus(IntPtr player)
        {
            SL.BufferState state;
            SL.GetBufferState(player, out state);
            return state;
        }

        private static void Pooling(IReadOnlyList<AudioVoice> allAudioVoices, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // The cast requires every entry of the shared voice list to be an
                // OpenSlPullingSourceVoice.
                lock (allAudioVoices)
                    for (var i = 0; i < allAudioVoices.Count; i++)
                    {
                        ((OpenSlPullingSourceVoice)allAudioVoices[i]).CheckBufferStatus();
                    }

                Thread.Sleep(5);
            }
        }
    }
}
