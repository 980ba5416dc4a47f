/*
 * Disposable decoder whose DecodeFrame, unlike IVideoDecoder's, takes no frame number. It also has
 * an adjustable volume.
 */
using System;

namespace Evtero.Video
{
    public interface IAudioSyncedVideoDecoder : IDisposable
    {
        VideoFrameRaw DecodeFrame(); // Loops on last frame
        VideoDescription Description { get; }
		void SetVolume(float volume);
    }
}
