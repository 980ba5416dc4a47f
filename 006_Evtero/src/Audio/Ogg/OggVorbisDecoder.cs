/*
 * Decodes Ogg Vorbis to 16-bit signed PCM through a native vorbis file wrapper.
 * CreateOggVorbisDecoder wraps the stream in an OggIoSystem and opens it, returning null when
 * opening fails. IsCompatible compares the stream's first four bytes against a fixed signature.
 * Read calls the native reader repeatedly until the request is filled, the stream ends or an error
 * occurs.
 */
using System;
using System.IO;
using Evtero.Dev;
using Evtero.Internal.NativeBindings.Ogg;

namespace Evtero.Audio.Ogg
{
    public sealed class OggVorbisDecoder : Disposable, IAudioDecoder
    {
        private static readonly byte[] MagicNumber = {0x4F, 0x67, 0x67, 0x53};

        private readonly OggVorbisFile _oggVorbisFile;
        private readonly VorbisInfo _info;

        private readonly long _pcmLength;
        private readonly double _duration;

        public static OggVorbisDecoder CreateOggVorbisDecoder(Stream stream, int bufferSize)
        {
            var ioSystem = new OggIoSystem(stream, bufferSize);

            var oggVorbisFile = new OggVorbisFile(ioSystem);

            int code = oggVorbisFile.Open(IntPtr.Zero, 0);

            if (code == 0)
            {
                return new OggVorbisDecoder(oggVorbisFile);
            }
            // A failed open clears the wrapper and yields null, so callers must check the result.
            oggVorbisFile.Clear();
            return null;


        }

        public static bool IsCompatible(Stream st)
        {
            byte[] header = new byte[4];
            // Consumes four bytes and leaves the stream positioned after them.
            st.Read(header, 0, 4);
            bool result = true;
            for (int i = 0; i < MagicNumber.Length && result; i++)
            {
                result = MagicNumber[i] == header[i];
            }
            return result;
        }
        
        private OggVorbisDecoder(OggVorbisFile oggVorbisFile)
        {
            _oggVorbisFile = oggVorbisFile;
            _info = _oggVorbisFile.Info;
            // The native length is treated as samples per channel. Multiplying by 2 bytes per
            // 16-bit sample and by the channel count gives bytes, so 44100 stereo samples become
            // 176400 bytes.
            _pcmLength = _oggVorbisFile.PcmLength * 2 * _info.Channels;
            _duration = _oggVorbisFile.Duration;

        }

        public long PcmLength { get { return _pcmLength; } }

        public PcmFormat Format { get { return new PcmFormat { Channels = _info.Channels, Bits = 16, SampleRate = _info.Rate }; }}

        public double Duration { get { return _duration; } }

        public unsafe int Read(byte[] buffer, int offset, int length)
        {
            fixed (byte* ptr = &buffer[offset])
            {
                int readedBytes = 0;
                while (readedBytes < length)
                {
                    int bitstream;
                    // The 0 requests little-endian output, as in libvorbisfile's ov_read. Each
                    // call may return fewer bytes than asked, hence the loop.
                    int bytesRead = _oggVorbisFile.Read(new IntPtr(ptr + readedBytes), length - readedBytes, 0, /*16 bits*/2, /*signed*/1, out bitstream);
                    if (bytesRead > 0)
                    {
                        readedBytes += bytesRead;
                        continue;
                    }
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    // A negative result is a decoder error. It is logged, and the whole call
                    // reports 0 bytes, discarding bytes already read in this call.
                    Log.WriteLine("libvorbisfile error {0}", bytesRead);
                    readedBytes = 0;
                    break;
                }
                return readedBytes;
            }
        }

        public bool CanSeek()
        {
            return _oggVorbisFile.IsSeekable;
        }

        public long Seek(long offset)
        {
            return _oggVorbisFile.Seek(offset);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _oggVorbisFile.Clear();
            }
        }
    }
}
