/*
 * Disposable decoder returning a raw frame for a requested frame number.
 */
using System;

namespace Evtero.Video
{
    public interface IVideoDecoder : IDisposable
    {
        VideoFrameRaw DecodeFrame(int frameNumber); // Loops on video
        VideoDescription Description { get; }
    }
}
