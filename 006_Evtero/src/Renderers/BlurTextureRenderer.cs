/*
 * Blurs the `Texture` field into this renderer's render target using zero, one or two passes of a
 * shared `Blur` effect. When both radii are nonzero, the vertical pass draws into a private
 * temporary target, and the horizontal pass then reads that target and writes the output. With one
 * nonzero radius a single pass draws straight to the output, and with both zero the texture is
 * copied with no effect. `Initialize` must run before rendering, because it sizes the quad, the
 * projection and the temporary target from `Size`.
 */
using System;
using Evtero.Graphics;
using Evtero.Graphics.States;

namespace Evtero.Renderers
{
	public class BlurTextureRenderer : RenderTargetRenderer
	{
		private readonly TextureRenderer _textureRenderer;
		private readonly Blur _blur;

		private ProjectionState _projectionState;
		private RenderTarget2D _tempRenderTarget;

		private float _blurWidth;
		private float _blurHeight;

		public Texture2D Texture;
		public int VerticalRadius;
		public float VerticalMultiplier;
		public int HorizontalRadius;
		public float HorizontalMultiplier;
		public TextureFunction Function;

		public BlurTextureRenderer(RenderSupport renderSupport)
			: base(renderSupport)
		{
			_blur = new Blur(renderSupport);
			_textureRenderer = new TextureRenderer();
			_textureRenderer.StretchMode = StretchMode.Fill;

			Function = TextureFunction.Keep;
			VerticalRadius = 0;
			VerticalMultiplier = 1f;
			HorizontalRadius = 0;
			HorizontalMultiplier = 1f;
			Color = Color.White;
			AlphaMultiplier = 1f;
		}

		public Color Color
		{
			get { return _blur.Color; }
			set { _blur.Color = value; }
		}

		public float AlphaMultiplier
		{
			get { return _blur.AlphaMultiplier; }
			set { _blur.AlphaMultiplier = value; }
		}

		/// <summary>
		/// Splits a fractional blur extent into an integer sample radius and a spacing multiplier.
		/// For example, 2.5 gives radius ceil(2.5) = 3 and multiplier 2.5 / 3 ≈ 0.83. Values above
		/// `MaxBlurRadius` clamp the radius and push the multiplier above 1 instead. A value of 0
		/// yields radius 0, which makes `DoRender` skip this direction.
		/// </summary>
		public float BlurWidth
		{
			get { return _blurWidth; }
			set
			{
				_blurWidth = value;

				if (value > _blur.MaxBlurRadius)
				{
					HorizontalRadius = _blur.MaxBlurRadius;
					HorizontalMultiplier = (value / _blur.MaxBlurRadius);
				}
				else
				{
					HorizontalRadius = (int)Math.Ceiling(value);
					HorizontalMultiplier = (value / HorizontalRadius);
				}
			}
		}

		/// <summary>
		/// Same split as `BlurWidth`, applied to the vertical radius and multiplier.
		/// </summary>
		public float BlurHeight
		{
			get { return _blurHeight; }
			set
			{
				_blurHeight = value;

				if (value > _blur.MaxBlurRadius)
				{
					VerticalRadius = _blur.MaxBlurRadius;
					VerticalMultiplier = (value / _blur.MaxBlurRadius);
				}
				else
				{
					VerticalRadius = (int)Math.Ceiling(value);
					VerticalMultiplier = (value / VerticalRadius);
				}
			}
		}

		public override void Initialize()
		{
			base.Initialize();

			_textureRenderer.Size = Size;
			_projectionState = Device.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(0, 0, Size.Width, Size.Height));
			// The intermediate target matches the output size and premultiplied setting so the
			// second pass samples it one to one.
			_tempRenderTarget = Device.CreateRenderTarget<RenderTarget2D>(Size.Width, Size.Height, Premultiplied);
		}

		public override void Deinitialize()
		{
			base.Deinitialize();

			// The null check lets `Deinitialize` run even if `Initialize` never created the
			// temporary target.
			if (_tempRenderTarget != null)
			{
				_tempRenderTarget.Dispose();
			}
		}

		protected override void DoRender(GameTime time)
		{
			_textureRenderer.Texture = Texture;

			// Stays null when both radii are zero, so the final draw becomes a plain copy with no
			// blur.
			Effect effect = null;

			if (VerticalRadius != 0 && HorizontalRadius != 0)
			{
				Device.SetRenderTarget(_tempRenderTarget);
				Device.Clear(Color.Transparent);

				_blur.Mode = BlurMode.Vertical;
				_blur.Radius = VerticalRadius;
				_blur.RadiusMultiplier = VerticalMultiplier;
				// The intermediate pass always keeps the texture as is; the caller's `Function` is
				// applied only in the final pass.
				_blur.Function = TextureFunction.Keep;

				RenderSupport.BatchStateManager.Begin();
				RenderSupport.BatchStateManager.PushStates(RenderSupport.BlendStatesManager.Disabled, RenderSupport.SamplerStatesManager.LinearClamp, RenderSupport.RasterizerContextBuilder.Disabled, RenderSupport.StencilStatesManager.Disabled, _projectionState, _blur);

				_textureRenderer.Draw(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, Color.White, RenderSupport.QuadBatch);
				RenderSupport.BatchStateManager.End();

				// The second pass reads the vertically blurred intermediate result instead of the
				// source texture.
				_textureRenderer.Texture = _tempRenderTarget;
				_blur.Mode = BlurMode.Horizontal;
				_blur.Radius = HorizontalRadius;
				_blur.RadiusMultiplier = HorizontalMultiplier;

				effect = _blur;
			}
			else if (HorizontalRadius != 0)
			{
				_blur.Mode = BlurMode.Horizontal;
				_blur.Radius = HorizontalRadius;
				_blur.RadiusMultiplier = HorizontalMultiplier;

				effect = _blur;
			}
			else if (VerticalRadius != 0)
			{
				_blur.Mode = BlurMode.Vertical;
				_blur.Radius = VerticalRadius;
				_blur.RadiusMultiplier = VerticalMultiplier;

				effect = _blur;
			}

			// Set after the branch so it applies to whichever pass draws to the output; it has no
			// effect when `effect` is null.
			_blur.Function = Function;

			Device.SetRenderTarget(RenderTarget);
			Device.Clear(Color.Transparent);

			RenderSupport.BatchStateManager.Begin();
			RenderSupport.BatchStateManager.PushStates(RenderSupport.BlendStatesManager.Disabled, RenderSupport.SamplerStatesManager.LinearClamp, RenderSupport.RasterizerContextBuilder.Disabled, RenderSupport.StencilStatesManager.Disabled, _projectionState, effect);

			_textureRenderer.Draw(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, Color.White, RenderSupport.QuadBatch);
			RenderSupport.BatchStateManager.End();

			// Unbinds the output so later drawing does not land in this renderer's target.
			Device.SetRenderTarget(null);
		}
	}
}
