/*
 * Describes a sound to synthesize: channel streams, PCM format, amplitude and duration, plus two
 * one-second mono presets.
 */
using Evtero.Audio.Generation;

namespace Evtero.Audio
{
	public struct SoundDescription
	{
		public IChannelStream LeftMonoChannel;
		public IChannelStream RightChannel;
		public PcmFormat Format;
		public float Amplitude;
		public float Duration;

		public static readonly SoundDescription Sinus440Hz1Sec = new SoundDescription {LeftMonoChannel = new SinWaveStream(44100, 440), Amplitude = 1, Duration = 1, Format = PcmFormat.Mono16Bit44100};
		/// <summary>
		/// Both presets leave RightChannel null, and because the struct holds its stream by
		/// reference, every copy of a preset shares that one stream instance.
		/// </summary>
		public static readonly SoundDescription Noise1Sec = new SoundDescription { LeftMonoChannel = new NoiseStream(new System.Random()), Amplitude = 1, Duration = 1, Format = PcmFormat.Mono16Bit44100 };
	}
}
