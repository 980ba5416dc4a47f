/*
 * TextureReady passes a Texture2D to subscribers; ITextureSourceHolder exposes such a source.
 */
namespace Evtero.Graphics
{
    using System;

    public interface ITextureSource
    {
        event Action<Texture2D> TextureReady;
    }

    public interface ITextureSourceHolder
    {
        ITextureSource TextureSource { get; }
    }
}
