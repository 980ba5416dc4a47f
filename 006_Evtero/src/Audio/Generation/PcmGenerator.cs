/*
 * Renders a SoundDescription's channel streams into raw PCM bytes. The two byte-array overloads
 * pin the array and pass a pointer to the IntPtr overload. That overload checks the space is large
 * enough, then picks a writer by bit depth and channel count from a table built once when the type
 * initialises. Each writer reads samples by index from the left/mono stream and, for stereo, the
 * right stream, scales them by Amplitude, and writes interleaved 8-bit unsigned or 16-bit signed
 * samples until the given size is filled.
 */
using System;
using System.Collections.Generic;
using Evtero.Utils;

namespace Evtero.Audio.Generation
{
    public static class PcmGenerator
    {
        private static readonly PcmChBitComparer Comparer = StaticSingleton<PcmChBitComparer>.Instance;

        private static readonly Dictionary<PcmFormat, Action<IntPtr, int, SoundDescription>> Functions
            = CreateFunctions();

        private static Dictionary<PcmFormat, Action<IntPtr, int, SoundDescription>> CreateFunctions()
        {
            // The table uses the channel/bit comparer, so a format with any sample rate finds its
            // writer; the capacity of 4 matches the four entries.
            var functions = new Dictionary<PcmFormat, Action<IntPtr, int, SoundDescription>>(4, Comparer);
            functions.Add(new PcmFormat { Bits = 16, Channels = 1 }, Generate16BitMono);
            functions.Add(new PcmFormat { Bits = 16, Channels = 2 }, Generate16BitStereo);
            functions.Add(new PcmFormat { Bits = 8, Channels = 1 }, Generate8BitMono);
            functions.Add(new PcmFormat { Bits = 8, Channels = 2 }, Generate8BitStereo);
            return functions;
        }

        public static unsafe byte[] Generate(SoundDescription description)
        {
            var data = new byte[PcmFormat.SizeInBytes(description.Format, description.Duration)];
            fixed (byte* bytePtr = data)
            {
                Generate((IntPtr)bytePtr, data.Length, description);
            }
            return data;
        }

        /// <summary>
        /// The space handed on runs from offset to the array end, so the writers fill that whole
        /// tail, not only the sound's computed length.
        /// </summary>
        public static unsafe void Generate(byte[] buffer, int offset, SoundDescription description)
        {
            fixed (byte* bytePtr = buffer)
            {
                Generate((IntPtr)(bytePtr + offset), buffer.Length - offset, description);
            }
        }

        public static void Generate(IntPtr buffer, int size, SoundDescription description)
        {
            var bufferSize = PcmFormat.SizeInBytes(description.Format, description.Duration);
            // Throws when the space is smaller than the byte size computed from Format and
            // Duration.
            if (size < bufferSize)
            {
                throw new InvalidOperationException();
            }
            Action<IntPtr, int, SoundDescription> action;
            // For a bit/channel combination not in the table, action stays null and the call
            // returns without writing anything.
            Functions.TryGetValue(description.Format, out action);
            if (action != null)
            {
                action(buffer, size, description);
            }
        }

        unsafe private static void Generate8BitMono(IntPtr data, int size, SoundDescription description)
        {
            var left = description.LeftMonoChannel;
            // 8-bit PCM is unsigned around 127.5: at amplitude 1, a sample of 1 gives 255, 0 gives
            // 127 after truncation, and -1 gives 0.
            float k = description.Amplitude*127.5f;
            var ptr = (byte*)data;
            for (int i = 0; i < size; i++)
            {
                *ptr++ = (byte)(left.ReadSample(i)*k + 127.5f);
            }
        }

        unsafe private static void Generate8BitStereo(IntPtr data, int size, SoundDescription description)
        {
            var left = description.LeftMonoChannel;
            var right = description.RightChannel;
            float k = description.Amplitude * 127.5f;
            var ptr = (byte*)data;
            // Each stereo frame is two bytes, so size >> 1 frames are written; a 10-byte space
            // holds 5 left/right pairs.
            for (int i = 0; i < (size >> 1); i++)
            {
                *ptr++ = (byte)(left.ReadSample(i) * k + 127.5f);
                *ptr++ = (byte)(right.ReadSample(i) * k + 127.5f);
            }
        }

        unsafe private static void Generate16BitMono(IntPtr data, int size, SoundDescription description)
        {
            var left = description.LeftMonoChannel;
            // Signed 16-bit samples are stored through a ushort pointer; the cast through short
            // keeps the two's-complement bit pattern of a negative sample.
            float k = description.Amplitude * 32767f;
            var ptr = (ushort*)data;
            // Two bytes per mono sample, so a 10-byte space takes 5 samples.
            for (int i = 0; i < (size >> 1); i++)
            {
                *ptr++ = (ushort)(short)(left.ReadSample(i)*k);
            }
        }

        unsafe private static void Generate16BitStereo(IntPtr data, int size, SoundDescription description)
        {
            var left = description.LeftMonoChannel;
            var right = description.RightChannel;
            float k = description.Amplitude * 32767f;
            var ptr = (ushort*)data;
            // A stereo frame is two 16-bit samples, four bytes, so size >> 2 frames are written;
            // for 10 bytes that is 2 frames, and the last 2 bytes are left untouched.
            for (int i = 0; i < (size >> 2); i++)
            {
                *ptr++ = (ushort)(short)(left.ReadSample(i) * k);
                *ptr++ = (ushort)(short)(right.ReadSample(i) * k);
            }
        }
    }
}
