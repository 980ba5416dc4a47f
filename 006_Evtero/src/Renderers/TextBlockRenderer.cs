/*
 * Lays out and draws a multi-line text block through two chained providers. `GlyphBlockProvider`
 * turns text, glyph map, spacing and format bounds into a glyph block. `RenderGlyphBlockProvider`
 * turns that block into positioned quads, applying clipping, stretching and alignment. The
 * properties simply forward to whichever provider owns each setting. `Draw` counts the quads,
 * begins a batch sized for them, and hands off to `RenderGlyphBlockRenderer`.
 */
using Evtero.Graphics.Batching;
using Evtero.Text;

namespace Evtero.Renderers
{
	public class TextBlockRenderer
	{
		/// <summary>
		/// These three helpers are static, so every `TextBlockRenderer` instance shares them and
		/// any state they hold.
		/// </summary>
		private static readonly StringTokenizer Tokenizer = new StringTokenizer();
		private static readonly IMarkupCreator MarkupCreator = new MarkupCreator();
		private static readonly IGlyphBlockCreator GlyphBlockCreator = new GlyphBlockCreator();
		private readonly GlyphBlockProvider _glyphBlockProvider;
		private readonly RenderGlyphBlockProvider _renderGlyphBlockProvider;

		public TextBlockRenderer()
		{
			_glyphBlockProvider = new GlyphBlockProvider(MarkupCreator, GlyphBlockCreator, Tokenizer);
			_renderGlyphBlockProvider = new RenderGlyphBlockProvider(_glyphBlockProvider);
		}

		public bool UseKerning
		{
			get { return _glyphBlockProvider.UseKerning; }
			set { _glyphBlockProvider.UseKerning = value; }
		}

		public bool UseAdvance
		{
			get { return _glyphBlockProvider.UseAdvance; }
			set { _glyphBlockProvider.UseAdvance = value; }
		}

		public bool HorizontalClip
		{
			get { return _renderGlyphBlockProvider.HorizontalClip; }
			set { _renderGlyphBlockProvider.HorizontalClip = value; }
		}

		public bool VerticalClip
		{
			get { return _renderGlyphBlockProvider.VerticalClip; }
			set { _renderGlyphBlockProvider.VerticalClip = value; }
		}

		public StretchMode StretchMode
		{
			get { return _renderGlyphBlockProvider.StretchMode; }
			set { _renderGlyphBlockProvider.StretchMode = value; }
		}

		public StretchDirection StretchDirection
		{
			get { return _renderGlyphBlockProvider.StretchDirection; }
			set { _renderGlyphBlockProvider.StretchDirection = value; }
		}

		public VAlignment VerticalAlignment
		{
			get { return _renderGlyphBlockProvider.VerticalAlignment; }
			set { _renderGlyphBlockProvider.VerticalAlignment = value; }
		}

		public HAlignment HorizontalAlignment
		{
			get { return _renderGlyphBlockProvider.HorizontalAlignment; }
			set { _renderGlyphBlockProvider.HorizontalAlignment = value; }
		}

		public Size Size
		{
			get { return _renderGlyphBlockProvider.Size; }
			set { _renderGlyphBlockProvider.Size = value; }
		}

		public AbstractGlyphMap GlyphMap
		{
			get { return _glyphBlockProvider.GlyphMap; }
			set { _glyphBlockProvider.GlyphMap = value; }
		}

		public float LetterSpacing
		{
			get { return _glyphBlockProvider.LetterSpacing; }
			set { _glyphBlockProvider.LetterSpacing = value; }
		}

		public float LineSpacing
		{
			get { return _glyphBlockProvider.LineSpacing; }
			set { _glyphBlockProvider.LineSpacing = value; }
		}

		public bool VerticalJustify
		{
			get { return _glyphBlockProvider.VerticalJustify; }
			set { _glyphBlockProvider.VerticalJustify = value; }
		}

		public string Text
		{
			get { return _glyphBlockProvider.Text; }
			set { _glyphBlockProvider.Text = value; }
		}

		/// <summary>
		/// The area the text is laid out into, as opposed to `TextBounds`, which is the measured
		/// size of the resulting block.
		/// </summary>
		public Size FormatBounds
		{
			get { return _glyphBlockProvider.Bounds; }
			set { _glyphBlockProvider.Bounds = value; }
		}

		public SizeF TextBounds
		{
			get { return _glyphBlockProvider.GetGlyphBlock().Bounds; }
		}

		public void Draw(Vector2D position, Vector2D origin, Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			RenderGlyphBlock renderGlyphBlock = _renderGlyphBlockProvider.GetRenderGlyphBlock();

			RenderGlyphBlockLine[] lines = renderGlyphBlock.RenderGlyphLines;

			int glyphsCount = 0;
			int subGlyphsLayerCount = 0;

			// The sub-layer count is taken from the first line only, so all lines are expected to
			// have the same count. An empty block gives 0.
			if (lines.Length != 0)
			{
				subGlyphsLayerCount = lines[0].RenderSubGlyphs.GetLength(0);
			}

			for (int i = 0; i < lines.Length; i++)
			{
				glyphsCount += lines[i].RenderGlyphs.Length;
			}

			// Reserves room for main glyphs plus one copy per sub-layer. For example, lines of 4,
			// 5 and 2 glyphs with 2 sub-layers give 11 + 11 × 2 = 33 quads.
			quadBatch.BeginBatch(renderGlyphBlock.Texture, glyphsCount + glyphsCount * subGlyphsLayerCount);

			RenderGlyphBlockRenderer.Render(renderGlyphBlock, subGlyphsLayerCount, position, origin, transform, color, quadBatch);
		}
	}
}
