/*
 * Describes raw PCM audio by channel count, bit depth and sample rate. It adds a comparer so
 * formats can serve as dictionary keys, and a helper that gives a byte size.
 */
using System.Collections.Generic;

namespace Evtero.Audio
{
	public class PcmFormatComparer : IEqualityComparer<PcmFormat>
	{
		public bool Equals(PcmFormat x, PcmFormat y)
		{
			return x.SampleRate == y.SampleRate
			       && x.Channels == y.Channels
			       && x.Bits == y.Bits;
		}

		public int GetHashCode(PcmFormat obj)
		{
			// XOR of the three fields, e.g. 44100 ^ 16 ^ 1 = 44117 for Mono16Bit44100; equal
			// formats always hash alike.
			return obj.SampleRate ^ obj.Bits ^ obj.Channels;
		}
	}


	public struct PcmFormat
	{
		public int Channels;
		public int Bits;
		public int SampleRate;

		public static readonly PcmFormat Mono16Bit44100 = new PcmFormat { Bits = 16, Channels = 1, SampleRate = 44100 };
		public static readonly PcmFormat Stereo16Bit44100 = new PcmFormat { Bits = 16, Channels = 2, SampleRate = 44100 };
		public static readonly PcmFormat Mono16Bit22050 = new PcmFormat { Bits = 16, Channels = 1, SampleRate = 22050 };
		public static readonly PcmFormat Stereo16Bit22050 = new PcmFormat { Bits = 16, Channels = 2, SampleRate = 22050 };

		public static int SizeInBytes(PcmFormat format, float duration)
		{
			// Bits >> 3 turns bits into whole bytes per sample. For example, 0.5 s of
			// Stereo16Bit44100 is 0.5 * 44100 * 2 * 2 = 88200, and the cast truncates any
			// fraction.
			return (int)(duration * format.SampleRate * format.Channels * (format.Bits >> 3));
		}
	}
}
