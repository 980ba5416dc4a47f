/*
 * Decodes a whole audio stream to PCM and uploads it into one buffer on the platform's audio
 * device, returning a SoundResource over that buffer. ReadType gets a decoder from the media
 * providers. The static ReadSound does the decoding and upload, so it works with any decoder and
 * returns null when given none.
 */
using System.IO;
using Evtero.Audio;
using Evtero.Media;
using Evtero.Platform;
using Evtero.Utils;

namespace Evtero.Content
{
    public class SoundReader : IContentTypeReader<SoundResource>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public virtual SoundResource ReadType(TypeReaderContext context, object instance)
        {
            IPlatform platform = context.Support.Platform;
            IAudioDecoderProvider provider = context.Support.MediaProviders.GetProvider<IAudioDecoderProvider>();
            // The decoder is disposed when reading ends; it receives the stream wrapped by
            // AsNotOwningStream rather than the stream itself.
            using (IAudioDecoder decoder = provider.GetAudioDecoder(context.Stream.AsNotOwningStream()))
            {
                return ReadSound(decoder, platform.AudioDevice);
            }
        }

        public static SoundResource ReadSound(IAudioDecoder decoder, IAudioDevice audioDevice)
        {
            if (decoder != null)
            {
                var data = new byte[decoder.PcmLength];
                PcmFormat format = decoder.Format;
                decoder.Read(data, 0, (int) decoder.PcmLength);
                AudioBuffer buffer = audioDevice.CreateAudioBuffer(data.Length);
                buffer.SetData(format, data, data.Length);
                return new SoundResource(audioDevice, format, buffer);
            }
            return null;
        }

        #endregion
    }
}
