/*
 * Loads sprite frame sheets. ReadType parses a sprite resource from the stream with the resource
 * provider and makes its texture name relative to the sheet's own directory. BuildType then loads
 * that texture and turns each frame into a plain or nine-patch sprite frame. ReadTexture instead
 * makes a sheet from a single decoded image.
 */
using Evtero.Graphics;
using Evtero.Media;
using Evtero.Platform;
using Evtero.Resource.Sprite;
using System.IO;

namespace Evtero.Content
{
    public class SpriteFrameSheetReader : IContentTypeReader<SpriteFrameSheet>
    {
        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public SpriteFrameSheet ReadType(TypeReaderContext context, object instance)
        {
            var mediaProviders = context.Support.MediaProviders;
            var resourceProvider = mediaProviders.GetProvider<IResourceProvider>();

            var resource = resourceProvider.GetSpriteResource(context.Stream);

            if (resource != null)
            {
                var contentManager = context.Support.ContentManager;
                var dirName = contentManager.GetDirectoryName(context.ResourceInfo.Name);

                // The texture name in the resource is taken relative to the sheet, so it is
                // combined with the sheet's directory before loading through the content manager.
                resource.TextureName = contentManager.CombinePath(dirName, resource.TextureName);

                return BuildType(resource, contentManager);
            }

            return null;
        }

        public static SpriteFrameSheet BuildType(SpriteResource resource, IContentManager manager)
        {
            if (resource != null)
            {
                var frames = resource.Frames;
                var texture = manager.Load<Texture2D>(resource.TextureName);

                // A missing texture makes the whole sheet null rather than a sheet with no
                // texture.
                if (texture != null)
                {
                    var spriteFrames = new SpriteFrame[frames.Length];

                    for (int i = 0; i < frames.Length; i++)
                    {
                        SpriteFrameResource frame = frames[i];

                        // Frames with a valid nine-patch become NinePatchFrame, and the others
                        // become plain SpriteFrame; both get the texture's inverse width and
                        // height.
                        if (frame.NinePatch.IsInvalid)
                        {
                            spriteFrames[i] = new SpriteFrame(frame.SourceRectangle, frame.Offset, frame.Dimension, texture.InverseWidth, texture.InverseHeight);
                        }
                        else
                        {
                            spriteFrames[i] = new NinePatchFrame(frame.SourceRectangle, frame.Offset, frame.Dimension, frame.NinePatch, texture.InverseWidth, texture.InverseHeight);
                        }
                    }

                    return new SpriteFrameSheet(texture, spriteFrames);
                }
            }

            return null;
        }

        public static SpriteFrameSheet ReadTexture(Stream stream, IImageProvider provider, IPlatform platform)
        {
            SpriteFrameSheet sprite = null;

            if (provider != null)
            {
                // The decoded image is disposed when the using block ends, after the texture has
                // been made from it. Null comes back when there is no provider or no texture.
                using (var image = provider.Decode(stream))
                {
                    var texture = TextureReader.ReadTexture(image, platform);

                    if (texture != null)
                    {
                        sprite = SpriteFrameSheet.Create(texture);
                    }
                }
            }

            return sprite;
        }
    }
}
