/*
 * Renders one line of text by composing two providers. The glyph line provider lays out Text with
 * the glyph map, kerning, advance and letter spacing. The render glyph line provider, built on it,
 * derives the render line using clip, stretch, alignment and Size. The properties only forward to
 * one provider or the other and keep no state here. Draw fetches the current render line, reserves
 * quads for it and hands it to RenderGlyphLineRenderer.
 */
namespace Evtero.Renderers
{
	public class TextLineRenderer : ITextLineRenderer
	{
		private readonly Evtero.Text.GlyphLineProvider _glyphLineProvider;
		private readonly Evtero.Text.RenderGlyphLineProvider _renderGlyphLineProvider;

		public TextLineRenderer()
		{
			_glyphLineProvider = new Evtero.Text.GlyphLineProvider();
			// The render provider receives the layout provider, so it works from the line built
			// from Text and GlyphMap.
			_renderGlyphLineProvider = new Evtero.Text.RenderGlyphLineProvider(_glyphLineProvider);
		}

		#region ITextLineRenderer Members

		public bool UseKerning
		{
			get
			{
				return _glyphLineProvider.UseKerning;
			}
			set
			{
				_glyphLineProvider.UseKerning = value;
			}
		}

		public bool UseAdvance
		{
			get
			{
				return _glyphLineProvider.UseAdvance;
			}
			set
			{
				_glyphLineProvider.UseAdvance = value;
			}
		}

		public bool Clip
		{
			get
			{
				return _renderGlyphLineProvider.HorizontalClip;
			}
			set
			{
				_renderGlyphLineProvider.HorizontalClip = value;
			}
		}

		public Renderers.StretchMode StretchMode
		{
			get
			{
				return _renderGlyphLineProvider.StretchMode;
			}
			set
			{
				_renderGlyphLineProvider.StretchMode = value;
			}
		}

		public Renderers.StretchDirection StretchDirection
		{
			get
			{
				return _renderGlyphLineProvider.StretchDirection;
			}
			set
			{
				_renderGlyphLineProvider.StretchDirection = value;
			}
		}

		public VAlignment VerticalAlignment
		{
			get
			{
				return _renderGlyphLineProvider.VerticalAlignment;
			}
			set
			{
				_renderGlyphLineProvider.VerticalAlignment = value;
			}
		}

		public HAlignment HorizontalAlignment
		{
			get
			{
				return _renderGlyphLineProvider.HorizontalAlignment;
			}
			set
			{
				_renderGlyphLineProvider.HorizontalAlignment = value;
			}
		}

		public Size Size
		{
			get
			{
				return _renderGlyphLineProvider.Size;
			}
			set
			{
				_renderGlyphLineProvider.Size = value;
			}
		}

		public Evtero.Text.AbstractGlyphMap GlyphMap
		{
			get
			{
				return _glyphLineProvider.GlyphMap;
			}
			set
			{
				_glyphLineProvider.GlyphMap = value;
			}
		}

		public float LetterSpacing
		{
			get
			{
				return _glyphLineProvider.LetterSpacing;
			}
			set
			{
				_glyphLineProvider.LetterSpacing = value;
			}
		}

		public string Text
		{
			get
			{
				return _glyphLineProvider.Text;
			}
			set
			{
				_glyphLineProvider.Text = value;
			}
		}

		public SizeF TextBounds
		{
			get
			{
				// Each read calls GetGlyphLine on the provider.
				return _glyphLineProvider.GetGlyphLine().Bounds;
			}
		}

		public Evtero.Text.GlyphLine GlyphLine
		{
			get
			{
				return _glyphLineProvider.GetGlyphLine();
			}
		}

		public Evtero.Text.RenderGlyphLine RenderGlyphLine
		{
			get
			{
				return _renderGlyphLineProvider.GetRenderGlyphLine();
			}
		}

		public void Draw(Vector2D position, Vector2D origin,
			Matrix2D transform, Color color,
			Evtero.Graphics.Batching.IQuadBatch quadBatch)
		{
			var renderGlyphLine = _renderGlyphLineProvider.GetRenderGlyphLine();
			// The quads reserved are Count for each entry along the first dimension of
			// RenderSubGlyphs, plus Count more. For example, 10 glyphs and 2 entries reserve 30.
			int numSubGlyphs = renderGlyphLine.RenderSubGlyphs.GetLength(0);
			quadBatch.BeginBatch(renderGlyphLine.Texture, renderGlyphLine.Count * numSubGlyphs + renderGlyphLine.Count);
			// The whole line is drawn, from glyph 0 across Count glyphs.
			RenderGlyphLineRenderer.Render(renderGlyphLine,
				0, renderGlyphLine.Count, numSubGlyphs,
				position, origin, transform, color, quadBatch);
		}

		#endregion
	}
}
