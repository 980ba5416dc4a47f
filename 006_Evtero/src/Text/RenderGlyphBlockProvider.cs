/*
 * Caches the RenderGlyphBlock for a GlyphBlockProvider and rebuilds it on the next call after any
 * change. The provider's Changed event sets the Params flag, so layout changes carry through; the
 * texture comes from the provider's glyph map, or is null when there is none.
 */
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Text
{
    public class RenderGlyphBlockProvider : BaseRenderGlyphProvider
    {
        private readonly GlyphBlockProvider _glyphBlockProvider;

        private RenderGlyphBlock _renderGlyphBlock;

        public RenderGlyphBlockProvider(GlyphBlockProvider glyphBlockProvider)
        {
            _glyphBlockProvider = glyphBlockProvider;
            _glyphBlockProvider.Changed += () => { _dirtyFlags |= DirtyFlags.Params; };
        }

        public RenderGlyphBlock GetRenderGlyphBlock()
        {
            if (_dirtyFlags != DirtyFlags.None)
            {
                var glyphBlock = _glyphBlockProvider.GetGlyphBlock();
                _renderGlyphBlock = TextUtils.GlyphBlockToRenderGlyphBlock(_glyphBlockProvider.GlyphMap != null ? _glyphBlockProvider.GlyphMap.Texture : null, ref glyphBlock, ref _parameters);
                _dirtyFlags = DirtyFlags.None;
            }

            return _renderGlyphBlock;
        }
    }
}
