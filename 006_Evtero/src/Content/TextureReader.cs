/*
 * Loads 2D textures. ReadType takes image options and the mipmap choice from a TextureResourceInfo
 * when present, then either creates a new texture or reloads the stream into an existing one.
 * Decoding uses the media providers' image provider, and GPU work is marshalled to the game thread
 * or the loading thread.
 */
using Evtero.Graphics;
using Evtero.Images;
using Evtero.Media;
using Evtero.Platform;
using System.IO;

namespace Evtero.Content
{
    public class TextureReader : IContentTypeReader<Texture2D>
    {
        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public Texture2D ReadType(TypeReaderContext context, object instance)
        {
            var platform = context.Support.Platform;
            Texture2D t;

            var mediaProviders = context.Support.MediaProviders;
            var provider = mediaProviders.GetProvider<IImageProvider>();

            var textureResourceInfo = context.ResourceInfo as TextureResourceInfo;
            var options = ImageOption.DefaultImageOption;
            bool generateMips = false;
            // Without a TextureResourceInfo, the default options apply and no mips are generated.
            if (textureResourceInfo != null)
            {
                options = textureResourceInfo.Options;
                generateMips = textureResourceInfo.GenerateMips;
            }

            // A null instance means a fresh load. Otherwise the decoded levels are written into
            // the given texture, and that same object is returned.
            if (instance == null)
            {
                t = ReadTexture(context.Stream, provider, platform, options, generateMips);
            }
            else
            {
                t = ReadTexture(context.Stream, provider, platform, instance as Texture2D, options, generateMips);
            }

            return t;
        }

        private static Texture2D ReadTexture(Stream stream, IImageProvider provider, IPlatform platform, Texture2D instance, ImageOption options, bool generateMips)
        {
            if (provider != null)
            {
                using (var image = provider.Decode(stream, options))
                {
                    if (image != null)
                    {
                        // On the game thread, each decoded mip level i is uploaded as level i of
                        // the existing texture, then the device regenerates mips if asked.
                        platform.GameThreadEnvironment.Marshal(() =>
                        {
                            var mipArray = image.MipmapArray;
                            for (int i = 0; i < mipArray.Data.Length; i++)
                                instance.SetData(mipArray.Data[i], i);

                            if (generateMips)
                                platform.GraphicsDevice.GenerateMips(instance);
                        });
                    }
                }
            }

            return instance;
        }

        public static Texture2D ReadTexture(Stream stream, IImageProvider provider, IPlatform platform, ImageOption options = new ImageOption(), bool generateMips = false)
        {
            Texture2D texture = null;

            if (provider != null)
            {
                // The image is disposed when this block ends, so ReadTexture must be done with it
                // before returning.
                using (var image = provider.Decode(stream, options))
                {
                    texture = ReadTexture(image, platform, generateMips);
                }
            }

            return texture;
        }

        public static Texture2D ReadTexture(Image image, IPlatform platform, bool generateMips = false)
        {
            Texture2D texture = null;

            if (image != null)
            {
                // With generateMips, only the top level is uploaded and the device builds the rest
                // on the game thread. Otherwise the image's own mip levels are used, and creation
                // happens on the loading thread.
                if (generateMips)
                {
                    platform.GameThreadEnvironment.Marshal(() =>
                    {
                        var device = platform.GraphicsDevice;
                        var descriptions = LevelDescription.Make(image.GetFormat(), image.GetWidth(), image.GetHeight(), 0);
                        texture = device.CreateTexture<Texture2D>(image.GetFormat(), new MipmapArray(descriptions), image.PremultipliedAlpha);
                        texture.SetData(image.GetData(), 0);
                        device.GenerateMips(texture);
                    });
                }
                else
                {
                    platform.LoadingThreadEnvironment.Marshal(() =>
                    {
                        var device = platform.GraphicsDevice;
                        texture = device.CreateTexture<Texture2D>(image.GetFormat(), image.MipmapArray, image.PremultipliedAlpha);
                    });
                }
            }

            // The result relies on Marshal having run the lambda before it returns; if it has not,
            // null is returned.
            return texture;
        }
    }
}
