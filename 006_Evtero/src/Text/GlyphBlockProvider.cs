/*
 * Lays out multi-line text inside Bounds and caches the result. When the glyphs have changed, it
 * tokenizes the text and looks up each token's glyphs through the glyph map. On any change it
 * measures every token as a GlyphLine, wraps the tokens into lines with the markup creator, merges
 * them with the glyph block creator and applies vertical justification. The dirty flags, text,
 * glyph map and parameters come from BaseGlyphProvider; GetGlyphBlock clears the flags once the
 * block is rebuilt.
 */
using System;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Text
{
    public class GlyphBlockProvider : BaseGlyphProvider
    {
        private readonly IMarkupCreator _markupCreator;
        private readonly IGlyphBlockCreator _glyphBlockCreator;
        private readonly StringTokenizer _tokenizer;

        private GlyphArray[] _glyphs;

        private GlyphBlock _glyphBlock;
        private Size _bounds;
        private bool _verticalJustify;

        /// <summary>
        /// A one-glyph carriage-return token (Id 13), which MarkupCreator treats as a forced line
        /// break.
        /// </summary>
        private static readonly GlyphArray NewLine = new GlyphArray
        {
            Glyphs = new[] { Glyph.ReturnCarretGlyph },
            Count = 1,
            SubGlyphs = new SubGlyph[0, 0]
        };

        public GlyphBlockProvider(IMarkupCreator markupCreator, IGlyphBlockCreator glyphBlockCreator, StringTokenizer tokenizer)
        {
            _markupCreator = markupCreator;
            _glyphBlockCreator = glyphBlockCreator;
            _tokenizer = tokenizer;

            // Measurement starts out adding only glyph widths, with no kerning.
            _parameters.Apply = GlyphLineParameters.Flags.Advance;
        }

        public GlyphBlock GetGlyphBlock()
        {
            if (_dirtyFlags != DirtyFlags.None)
            {
                var subLayersCount = _glyphMap != null ? _glyphMap.SubLayersCount : 0;

                if ((_dirtyFlags & DirtyFlags.Glyphs) != 0)
                {
                    // Copying the static struct and giving the copy its own sub-glyph grid leaves
                    // NewLine untouched; all line-break tokens in one pass share this copy's
                    // arrays.
                    var newLine = NewLine;
                    newLine.SubGlyphs = new SubGlyph[subLayersCount, 1];

                    var tokens = _tokenizer.Tokenize(_text);
                    _glyphs = new GlyphArray[tokens.Length];
                    for (var i = 0; i < tokens.Length; i++)
                    {
                        var token = tokens[i];
                        // Only tokens that are exactly a line break become NewLine; with the
                        // default pattern, a newline inside a longer whitespace run stays in that
                        // token and is looked up as ordinary glyphs.
                        if (string.Equals(token, "\r\n") || string.Equals(token, "\n"))
                        {
                            _glyphs[i] = newLine;
                            continue;
                        }

                        _glyphs[i] = new GlyphArray
                        {
                            Glyphs = new Glyph[token.Length],
                            SubGlyphs = new SubGlyph[subLayersCount, token.Length]
                        };
                        TextUtils.StringToGlyphArray(token, _glyphMap, ref _glyphs[i]);
                    }
                }

                // Measurement runs on every refresh from the cached glyph arrays, so a
                // parameter-only change skips the lookup.
                var tokenLines = new GlyphLine[_glyphs.Length];
                for (var i = 0; i < _glyphs.Length; i++)
                {
                    var glyphsLine = _glyphs[i];
                    tokenLines[i] = new GlyphLine
                    {
                        Glyphs = new GlyphCharacter[glyphsLine.Count],
                        SubGlyphs = new SubGlyph[subLayersCount, glyphsLine.Count],
                    };
                    TextUtils.GlyphsToGlyphLine(_glyphMap, ref glyphsLine, ref _parameters, ref tokenLines[i]);
                }

                var markup = _markupCreator.CreateMarkup(tokenLines, _bounds, 0, tokenLines.Length);
                _glyphBlock = _glyphBlockCreator.CreateGlyphBlock(markup, 0, markup.Map.Count);

                var linesCount = _glyphBlock.GlyphsLines.Length;
                if (_verticalJustify && linesCount > 1)
                {
                    // Spreads the spare height over the gaps between lines: a Bounds height of
                    // 100, a block height of 70 and 4 lines give 30 / 3 = 10 per gap; a block
                    // taller than Bounds gives a negative gap.
                    _glyphBlock.VerticalJustify = (_bounds.Height - _glyphBlock.Bounds.Height) / (linesCount - 1);
                    _glyphBlock.Bounds.Height = _bounds.Height;
                }

                _dirtyFlags = DirtyFlags.None;
            }

            return _glyphBlock;
        }

        /// <summary>
        /// Both setters mark the provider changed only when the value actually differs.
        /// </summary>
        public bool VerticalJustify
        {
            get { return _verticalJustify; }
            set
            {
                if (_verticalJustify != value)
                {
                    _verticalJustify = value;
                    OnParamsChanged();
                }
            }
        }

        public Size Bounds
        {
            get { return _bounds; }
            set
            {
                if (!_bounds.Equals(value))
                {
                    _bounds = value;
                    OnParamsChanged();
                }
            }
        }
    }
}
