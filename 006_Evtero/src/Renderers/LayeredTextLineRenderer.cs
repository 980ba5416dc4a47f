/*
 * Renders one line of text as several stacked layers. Each layer has its own glyph provider and
 * its own glyph map, assigned through the indexer. Every setting is copied to all layers so they
 * share text and layout, while getters read layer 0 as the representative. `Draw` takes the scale
 * from layer 0, adjusts origin and transform once, then adds each layer's glyphs to the quad batch
 * in index order, one batch per layer texture.
 */
using System;
using Evtero.Graphics.Batching;
using Evtero.Text;

namespace Evtero.Renderers
{
	public class LayeredTextLineRenderer : ITextLineRenderer
	{
		private readonly GlyphLineProvider[] _glyphLineProviders;
		private readonly RenderGlyphLineProvider[] _renderGlyphLineProviders;

		/// <summary>
		/// Each layout provider wraps the glyph provider at the same index, so layer i's layout
		/// always follows layer i's text and map.
		/// </summary>
		public LayeredTextLineRenderer(int layersCount)
		{
			_glyphLineProviders = new GlyphLineProvider[layersCount];
			_renderGlyphLineProviders = new RenderGlyphLineProvider[layersCount];

			for (int i = 0; i < layersCount; i++)
			{
				_glyphLineProviders[i] = new GlyphLineProvider();
				_renderGlyphLineProviders[i] = new RenderGlyphLineProvider(_glyphLineProviders[i]);
			}
		}

		public bool Clip
		{
			get { return _renderGlyphLineProviders[0].HorizontalClip; }
			set
			{
				for (int i = 0; i < _renderGlyphLineProviders.Length; i++)
				{
					_renderGlyphLineProviders[i].HorizontalClip = value;
				}
			}
		}

		public HAlignment HorizontalAlignment
		{
			get { return _renderGlyphLineProviders[0].HorizontalAlignment; }
			set
			{
				for (int i = 0; i < _renderGlyphLineProviders.Length; i++)
				{
					_renderGlyphLineProviders[i].HorizontalAlignment = value;
				}
			}
		}

		public VAlignment VerticalAlignment
		{
			get { return _renderGlyphLineProviders[0].VerticalAlignment; }
			set
			{
				for (int i = 0; i < _renderGlyphLineProviders.Length; i++)
				{
					_renderGlyphLineProviders[i].VerticalAlignment = value;
				}
			}
		}

		public float LetterSpacing
		{
			get { return _glyphLineProviders[0].LetterSpacing; }
			set
			{
				for (int i = 0; i < _glyphLineProviders.Length; i++)
				{
					_glyphLineProviders[i].LetterSpacing = value;
				}
			}
		}

		public Size Size
		{
			get { return _renderGlyphLineProviders[0].Size; }
			set
			{
				for (int i = 0; i < _renderGlyphLineProviders.Length; i++)
				{
					_renderGlyphLineProviders[i].Size = value;
				}
			}
		}

		public StretchDirection StretchDirection
		{
			get { return _renderGlyphLineProviders[0].StretchDirection; }
			set
			{
				for (int i = 0; i < _renderGlyphLineProviders.Length; i++)
				{
					_renderGlyphLineProviders[i].StretchDirection = value;
				}
			}
		}

		public StretchMode StretchMode
		{
			get { return _renderGlyphLineProviders[0].StretchMode; }
			set
			{
				for (int i = 0; i < _renderGlyphLineProviders.Length; i++)
				{
					_renderGlyphLineProviders[i].StretchMode = value;
				}
			}
		}

		public string Text
		{
			get { return _glyphLineProviders[0].Text; }
			set
			{
				for (int i = 0; i < _glyphLineProviders.Length; i++)
				{
					_glyphLineProviders[i].Text = value;
				}
			}
		}

		public SizeF TextBounds
		{
			get { return _renderGlyphLineProviders[0].GetRenderGlyphLine().Bounds; }
		}

		public bool UseAdvance
		{
			get { return _glyphLineProviders[0].UseAdvance; }
			set
			{
				for (int i = 0; i < _glyphLineProviders.Length; i++)
				{
					_glyphLineProviders[i].UseAdvance = value;
				}
			}
		}

		public bool UseKerning
		{
			get { return _glyphLineProviders[0].UseKerning; }
			set
			{
				for (int i = 0; i < _glyphLineProviders.Length; i++)
				{
					_glyphLineProviders[i].UseKerning = value;
				}
			}
		}

		public GlyphLine GlyphLine
		{
			get { return _glyphLineProviders[0].GetGlyphLine(); }
		}

		public RenderGlyphLine RenderGlyphLine
		{
			get { return _renderGlyphLineProviders[0].GetRenderGlyphLine(); }
		}

		/// <summary>
		/// Glyph maps are the only per-layer setting, so they are what makes the layers look
		/// different.
		/// </summary>
		public AbstractGlyphMap this[int layer]
		{
			get { return _glyphLineProviders[layer].GlyphMap; }
			set { _glyphLineProviders[layer].GlyphMap = value; }
		}

		public void Draw(Vector2D position, Vector2D origin, Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			// With zero layers there is no layer 0 to take a scale from, so the origin and
			// transform are used unchanged.
			if (_glyphLineProviders.Length > 0)
			{
				RenderGlyphLine renderGlyphLine = _renderGlyphLineProviders[0].GetRenderGlyphLine();
				Vector2D scale = renderGlyphLine.Scale;

				// The origin is divided by the scale because the transform is scaled too. For
				// example, scale (2, 2) and origin (10, 4) become (5, 2) in the scaled space.
				if (!scale.Equals(Vector2D.One))
				{
					origin.X /= scale.X;
					origin.Y /= scale.Y;

					Matrix2D.Scale(ref transform, scale.X, scale.Y);
				}
			}

			quadBatch.Begin();

			for (int i = 0; i < _glyphLineProviders.Length; i++)
			{
				RenderGlyphLine renderGlyphLine = _renderGlyphLineProviders[i].GetRenderGlyphLine();

				// Each layer may use a different glyph texture, so a batch is prepared per layer,
				// sized to that layer's glyph count.
				quadBatch.PrepareNextBatch(renderGlyphLine.Texture, renderGlyphLine.Count);
				quadBatch.AddGlyphs(renderGlyphLine.RenderGlyphs, 0, renderGlyphLine.Count, position, origin, transform, color);
			}
		}
	}
}
