/*
 * Builds a bitmap-font glyph map in two steps. ReadType parses the stream into a
 * BitmapFontResource through the font provider and rewrites its texture name relative to the font
 * file's directory. The static BuildType then loads that texture and turns the resource's glyph
 * and sub-glyph records into runtime objects. BuildType is also called directly with resources
 * read from a package, and either step returns null when the resource or its texture cannot be
 * obtained.
 */
using System.Collections.Generic;
using System.IO;
using Evtero.BitmapFont;
using Evtero.Graphics;
using Evtero.Media;
using Evtero.Text;

namespace Evtero.Content
{
    public class GlyphMapReader : IContentTypeReader<BitmapGlyphMap>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public BitmapGlyphMap ReadType(TypeReaderContext context, object instance)
        {
            MediaProviders providers = context.Support.MediaProviders;
            IFontProvider provider = providers.GetProvider<IFontProvider>();
            BitmapFontResource resource = provider.GetBitmapFontResource(context.Stream);
            if (resource != null)
            {
                IContentManager manager = context.Support.ContentManager;
                string dir = manager.GetDirectoryName(context.ResourceInfo.Name);
                // The stored texture name is taken as relative to the font: if the font's
                // directory is "fonts" and the texture is "a.png", the name becomes
                // CombinePath("fonts", "a.png"). This changes the parsed resource itself.
                resource.TextureName = manager.CombinePath(dir, resource.TextureName);
                return BuildType(resource, manager);
            }
            return null;
        }

        public static BitmapGlyphMap BuildType(BitmapFontResource resource, IContentManager manager)
        {
            if (resource != null)
            {
                Texture2D texture = manager.Load<Texture2D>(resource.TextureName);
                if (texture != null)
                {
                    GlyphResource[] glyphRes = resource.Glyphs;
                    SubGlyphResource[,] subGlyphRes = resource.SubGlyphs;
                    // Maps a glyph Id to its index in the glyphs array; if an Id repeats, the last
                    // index is kept.
                    var dict = new Dictionary<int, int>(glyphRes.Length);
                    var glyphs = new Glyph[glyphRes.Length];
                    var subGlyphs = new SubGlyph[subGlyphRes.GetLength(0), subGlyphRes.GetLength(1)];
                    for (int i = 0; i < glyphRes.Length; i++)
                    {
                        GlyphResource gr = glyphRes[i];
                        dict[gr.Id] = i;
                        // Each glyph's advance box is XAdvance wide and one line high; the
                        // texture's inverse width and height are passed along with the pixel
                        // rectangle.
                        glyphs[i] = new Glyph(gr.Id, gr.SourceRectangle, gr.Offset, new Size(gr.XAdvance, resource.LineHeight),
                            texture.InverseWidth, texture.InverseHeight);
                    }
                    for (int i = 0; i < subGlyphRes.GetLength(0); i++)
                    {
                        for (int j = 0; j < subGlyphRes.GetLength(1); j++)
                        {
                            SubGlyphResource sr = subGlyphRes[i, j];
                            subGlyphs[i, j] = new SubGlyph(sr.SourceRectangle, sr.Offset, texture.InverseWidth,
                                texture.InverseHeight);
                        }
                    }
                    return new BitmapGlyphMap(texture, dict, glyphs, subGlyphs, resource.Kernings, resource.BaseLine,
                        resource.LineHeight);
                }
            }
            return null;
        }

        #endregion
    }
}
