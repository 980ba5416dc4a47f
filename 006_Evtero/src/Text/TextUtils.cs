/*
 * Static stages of the text pipeline: StringToGlyphArray looks glyphs up, and GlyphsToGlyphLine
 * adds advances and bounds. GlyphLineToRenderGlyphLine and GlyphBlockToRenderGlyphBlock then turn
 * measured lines into positioned texture quads, applying stretch scale, alignment and clipping.
 * The providers call these stages in that order, each one reading the previous stage's output
 * buffers, which the caller must size. Quad positions stay in unscaled glyph units, and the scale
 * is stored with the result for drawing. StringToRenderGlyphLine does the whole path at once,
 * without the line parameters or sub-glyphs.
 */
using System;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Text
{
    public static class TextUtils
    {
        /// <summary>
        /// Initial glyph and quad buffer size, read by the line providers' constructors; a later
        /// change affects only providers created afterwards.
        /// </summary>
        public static int DefaultLineCapacity = 10;

        public static void StringToGlyphArray(string text, AbstractGlyphMap glyphMap, ref GlyphArray outGlyphArray)
        {
            // Count is reset first so a null map yields an empty array; WarmUp runs before the
            // lookup so the map can prepare the glyphs, which are written into the caller-sized
            // Glyphs and SubGlyphs buffers.
            outGlyphArray.Count = 0;
            if (glyphMap != null)
            {
                glyphMap.WarmUp(text);
                outGlyphArray.Count = glyphMap.GetGlyphs(text, outGlyphArray.Glyphs, outGlyphArray.SubGlyphs);
            }
        }

        public static void GlyphsToGlyphLine(AbstractGlyphMap glyphMap, ref GlyphArray glyphArray, ref GlyphLineParameters parameters, ref GlyphLine outGlyphLine)
        {
            outGlyphLine.Count = 0;
            if (glyphMap != null)
            {
                var width = 0f;
                // Kerning for the first glyph is taken against id 0.
                var prevGlyphId = 0;
                for (var i = 0; i < glyphArray.Count; i++)
                {
                    var advance = 0f;
                    // A null slot becomes EmptyGlyph (Id 0, built with an empty size).
                    var glyph = glyphArray.Glyphs[i] ?? Glyph.EmptyGlyph;
                    if ((parameters.Apply & GlyphLineParameters.Flags.Advance) != 0)
                    {
                        advance += glyph.Width;
                    }
                    if ((parameters.Apply & GlyphLineParameters.Flags.Kerning) != 0)
                    {
                        advance += glyphMap.GetKerningValue(prevGlyphId, glyph.Id);
                    }
                    // The advance per glyph is its width if Advance is set, plus kerning with the
                    // previous glyph if Kerning is set, plus LetterSpacing: a width of 10, kerning
                    // of -2 and spacing of 1 give 9.
                    advance += parameters.LetterSpacing;
                    width += advance;
                    prevGlyphId = glyph.Id;

                    outGlyphLine.Glyphs[i] = new GlyphCharacter
                    {
                        Glyph = glyph,
                        Advance = advance
                    };
                }

                var inSubGlyphsLayersCount = glyphArray.SubGlyphs.GetLength(0);
                var outSubGlyphsLayersCount = outGlyphLine.SubGlyphs.GetLength(0);
                // Copies only the layers present in both grids; missing sub-glyphs become
                // EmptySubGlyph.
                var layersCount = inSubGlyphsLayersCount > outSubGlyphsLayersCount ? outSubGlyphsLayersCount : inSubGlyphsLayersCount;
                for (var i = 0; i < layersCount; i++)
                {
                    for (var j = 0; j < glyphArray.Count; j++)
                    {
                        outGlyphLine.SubGlyphs[i, j] = glyphArray.SubGlyphs[i, j] ?? SubGlyph.EmptySubGlyph;
                    }
                }

                outGlyphLine.Count = glyphArray.Count;
                // The width is the sum of the advances; the height is LineHeight plus LineSpacing.
                outGlyphLine.Bounds = new SizeF(width, glyphMap.LineHeight + parameters.LineSpacing);
            }
        }

        public static void GlyphLineToRenderGlyphLine(Texture2D texture, ref GlyphLine glyphLine, ref RenderGlyphLineParameters parameters, ref RenderGlyphLine outRenderGlyphLine)
        {
            var glyphs = glyphLine.Glyphs;
            var glyphLineBounds = glyphLine.Bounds;

            // The available area from the parameters, converted to unscaled glyph units by
            // dividing by the stretch scale: a width of 200 at scale 2 gives 100.
            var size = new SizeF(parameters.Size);

            var scale = Stretch.CalculateScale(parameters.StretchMode, parameters.StretchDirection, size, glyphLineBounds);
            size.Width = MathHelper.Round(size.Width / scale.X);
            size.Height = MathHelper.Round(size.Height / scale.Y);

            var offset = Alignment.CalculateOffset(parameters.HAlignment, parameters.VAlignment, size, glyphLineBounds);

            var glyphsCount = glyphLine.Count;
            // Any clip flag clips horizontally here. The pen starts at the aligned offset, never
            // below 0, and counts glyphs until the running width reaches the area: an area of 30,
            // an offset of 0 and advances of 10, 10, 10 keep 2 glyphs, since the third reaches 30.
            if (parameters.Clip != RenderGlyphLineParameters.ClipFlags.None)
            {
                if (offset.X < 0)
                    offset.X = 0;

                glyphsCount = 0;
                var width = offset.X;
                for (; glyphsCount < glyphLine.Count; glyphsCount++)
                {
                    width += glyphs[glyphsCount].Advance;
                    if (width >= size.Width)
                        break;
                }
            }

            // The output quad buffers must hold glyphsCount entries per layer.
            CreateRenderGlyphs(glyphs, offset, glyphsCount, outRenderGlyphLine.RenderGlyphs);
            CreateRenderGlyphs(glyphs, glyphLine.SubGlyphs, offset, glyphsCount, outRenderGlyphLine.RenderSubGlyphs);

            outRenderGlyphLine.Count = glyphsCount;
            outRenderGlyphLine.Texture = texture;
            outRenderGlyphLine.Scale = scale;
            // Bounds stay the unclipped, unscaled size of the line.
            outRenderGlyphLine.Bounds = glyphLine.Bounds;
        }

        public static RenderGlyphBlock GlyphBlockToRenderGlyphBlock(Texture2D texture, ref GlyphBlock glyphBlock, ref RenderGlyphLineParameters parameters)
        {
            var glyphBlockBounds = glyphBlock.Bounds;

            // Same area conversion as for a single line.
            var size = new SizeF(parameters.Size);

            var scale = Stretch.CalculateScale(parameters.StretchMode, parameters.StretchDirection, size, glyphBlockBounds);
            size.Width = MathHelper.Round(size.Width / scale.X);
            size.Height = MathHelper.Round(size.Height / scale.Y);

            var offset = Vector2D.Zero;

            // Top leaves offset.Y at 0; Center uses half the spare height and Bottom all of it: an
            // area of 100 and a block of 60 give 20 and 40.
            switch (parameters.VAlignment)
            {
                case VAlignment.Center:
                    offset.Y = (size.Height - glyphBlockBounds.Height) * 0.5f;
                    break;
                case VAlignment.Bottom:
                    offset.Y = size.Height - glyphBlockBounds.Height;
                    break;
            }

            var glyphLines = glyphBlock.GlyphsLines;

            var linesCount = glyphLines.Length;
            // Vertical clipping first clamps a negative offset.Y to 0, then keeps lines while
            // their cumulative height plus VerticalJustify stays below the area: lines of 20 in an
            // area of 50 keep 2, since the third reaches 60.
            if ((parameters.Clip & RenderGlyphLineParameters.ClipFlags.Vertical) != 0)
            {
                if (offset.Y < 0)
                    offset.Y = 0;

                linesCount = 0;
                var height = 0f;
                for (; linesCount < glyphLines.Length; linesCount++)
                {
                    height = height + glyphLines[linesCount].Bounds.Height + glyphBlock.VerticalJustify;
                    if (height >= size.Height)
                        break;
                }
            }

            var resultLines = new RenderGlyphBlockLine[linesCount];

            for (var lineIdx = 0; lineIdx < linesCount; lineIdx++)
            {
                // Horizontal alignment is worked out for each line from its own width; Left keeps
                // offset.X at 0.
                switch (parameters.HAlignment)
                {
                    case HAlignment.Center:
                        offset.X = (size.Width - glyphLines[lineIdx].Bounds.Width) * 0.5f;
                        break;
                    case HAlignment.Right:
                        offset.X = size.Width - glyphLines[lineIdx].Bounds.Width;
                        break;
                }

                var glyphLine = glyphLines[lineIdx];
                var glyphs = glyphLine.Glyphs;
                var glyphsCount = glyphLine.Count;

                // Same per-line horizontal clipping as GlyphLineToRenderGlyphLine, but triggered
                // only by the Horizontal flag.
                if ((parameters.Clip & RenderGlyphLineParameters.ClipFlags.Horizontal) != 0)
                {
                    if (offset.X < 0)
                        offset.X = 0;

                    glyphsCount = 0;
                    var width = offset.X;
                    for (; glyphsCount < glyphLine.Count; glyphsCount++)
                    {
                        width += glyphs[glyphsCount].Advance;
                        if (width >= size.Width)
                            break;
                    }
                }

                // Each call allocates fresh quad arrays sized to the kept glyphs, with one row per
                // sub-glyph layer of the line.
                var renderGlyphs = new Graphics.RenderQuad[glyphsCount];
                var renderSubGlyphs = new Graphics.RenderQuad[glyphLine.SubGlyphs.GetLength(0), glyphsCount];

                CreateRenderGlyphs(glyphs, offset, glyphsCount, renderGlyphs);
                CreateRenderGlyphs(glyphs, glyphLine.SubGlyphs, offset, glyphsCount, renderSubGlyphs);

                resultLines[lineIdx].RenderGlyphs = renderGlyphs;
                resultLines[lineIdx].RenderSubGlyphs = renderSubGlyphs;

                // Moves the next line down by this line's height plus the justification gap.
                offset.Y = offset.Y + glyphLines[lineIdx].Bounds.Height + glyphBlock.VerticalJustify;
            }

            return new RenderGlyphBlock
            {
                RenderGlyphLines = resultLines,
                Texture = texture,
                Scale = scale,
                Bounds = glyphBlock.Bounds
            };
        }

        /// <summary>
        /// Builds a line directly from a string: positions come from the summed glyph Width only,
        /// with no kerning, letter spacing or sub-glyphs, at scale one and height LineHeight. Null
        /// or empty text, or a null map, returns the shared empty line.
        /// </summary>
        public static RenderGlyphLine StringToRenderGlyphLine(string text, AbstractGlyphMap glyphMap)
        {
            if (string.IsNullOrEmpty(text) || glyphMap == null)
                return RenderGlyphLine.EmptyRenderGlyphLine;

            // Looked up without sub-glyph layers; unmapped characters are dropped, so Count may be
            // below the text length.
            var glyphArray = new GlyphArray
            {
                Glyphs = new Glyph[text.Length],
                SubGlyphs = AbstractGlyphMap.EmptySubGlyphs
            };
            StringToGlyphArray(text, glyphMap, ref glyphArray);

            var renderGlyphs = new Graphics.RenderQuad[glyphArray.Count];

            int width = 0;
            for (var i = 0; i < glyphArray.Count; i++)
            {
                var glyph = glyphArray.Glyphs[i] ?? Glyph.EmptyGlyph;
                renderGlyphs[i] = new Graphics.RenderQuad
                {
                    X1 = glyph.Offset.X + width,
                    Y1 = glyph.Offset.Y,
                    X2 = glyph.Offset.X + glyph.SourceWidth + width,
                    Y2 = glyph.Offset.Y + glyph.SourceHeight,
                    U1 = glyph.U1,
                    V1 = glyph.V1,
                    U2 = glyph.U2,
                    V2 = glyph.V2
                };
                width += glyph.Width;
            }
            return new RenderGlyphLine
            {
                RenderGlyphs = renderGlyphs,
                RenderSubGlyphs = RenderGlyphLine.EmptyRenderQuads,
                Texture = glyphMap.Texture,
                Scale = Vector2D.One,
                Bounds = new SizeF(width, glyphMap.LineHeight),
                Count = renderGlyphs.Length
            };
        }

        /// <summary>
        /// Each quad spans the glyph's source size at its offset from the pen position, rounded.
        /// The pen starts at offset.X and moves by each glyph's Advance, so quad spacing follows
        /// the measured advances rather than the drawn width.
        /// </summary>
        private static void CreateRenderGlyphs(GlyphCharacter[] glyphCharacters, Vector2D offset, int count, Graphics.RenderQuad[] outRenderGlyphs)
        {
            for (var i = 0; i < count; i++)
            {
                var glyphCharacter = glyphCharacters[i];
                var glyph = glyphCharacter.Glyph;

                outRenderGlyphs[i] = new Graphics.RenderQuad
                {
                    X1 = MathHelper.Round(glyph.Offset.X + offset.X),
                    Y1 = MathHelper.Round(glyph.Offset.Y + offset.Y),
                    X2 = MathHelper.Round(glyph.Offset.X + glyph.SourceWidth + offset.X),
                    Y2 = MathHelper.Round(glyph.Offset.Y + glyph.SourceHeight + offset.Y),
                    U1 = glyph.U1,
                    V1 = glyph.V1,
                    U2 = glyph.U2,
                    V2 = glyph.V2
                };
                offset.X += glyphCharacter.Advance;
            }
        }

        /// <summary>
        /// Sub-glyph quads use the main glyphs' advances and restart the pen for each layer, so
        /// quad j of layer k sits on glyph j; only the layers present in both grids are filled.
        /// </summary>
        private static void CreateRenderGlyphs(GlyphCharacter[] glyphCharacters, SubGlyph[,] subGlyphs, Vector2D offset, int count, Graphics.RenderQuad[,] outRenderGlyphs)
        {
            var inLayersCount = subGlyphs.GetLength(0);
            var outLayersCount = outRenderGlyphs.GetLength(0);
            var layersCount = inLayersCount > outLayersCount ? outLayersCount : inLayersCount;

            for (var i = 0; i < layersCount; i++)
            {
                var offsetX = offset.X;
                for (var j = 0; j < count; j++)
                {
                    var subGlyph = subGlyphs[i, j];

                    outRenderGlyphs[i, j] = new Graphics.RenderQuad
                    {
                        X1 = MathHelper.Round(subGlyph.Offset.X + offsetX),
                        Y1 = MathHelper.Round(subGlyph.Offset.Y + offset.Y),
                        X2 = MathHelper.Round(subGlyph.Offset.X + subGlyph.SourceWidth + offsetX),
                        Y2 = MathHelper.Round(subGlyph.Offset.Y + subGlyph.SourceHeight + offset.Y),
                        U1 = subGlyph.U1,
                        V1 = subGlyph.V1,
                        U2 = subGlyph.U2,
                        V2 = subGlyph.V2
                    };

                    offsetX += glyphCharacters[j].Advance;
                }
            }
        }
    }
}
