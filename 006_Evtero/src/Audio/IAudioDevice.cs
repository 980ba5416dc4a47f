/*
 * Audio device contract that creates source voices for a PcmFormat, submix voices and sized audio
 * buffers, exposes one mastering voice, and can pause and resume.
 */
namespace Evtero.Audio
{
    using System;

    public interface IAudioDevice : IDisposable
    {
        AudioDeviceInfo Info { get; }

        SourceVoice CreateSourceVoice(PcmFormat format);

        SubmixVoice CreateSubmixVoice();

        AudioBuffer CreateAudioBuffer(int size);

        MasteringVoice MasteringVoice { get; }

        void Pause();
        void Resume();
    }
}
