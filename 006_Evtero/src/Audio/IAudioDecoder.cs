/*
 * Decoder contract: Read fills caller byte buffers, seeking is gated by CanSeek, and decoders are
 * disposable.
 */
namespace Evtero.Audio
{
    using System;

    public interface IAudioDecoder : IDisposable
    {
        int Read(byte[] buffer, int offset, int length);

        bool CanSeek();
        long Seek(long offset);
        long PcmLength { get; }

        PcmFormat Format { get; }
        double Duration { get; }
    }
}
