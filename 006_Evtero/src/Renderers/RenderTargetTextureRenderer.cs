/*
 * Copies `Texture` into the render target, stretched to fill it, with blending disabled and no
 * effect. `Initialize` must run first, since it sizes the quad and projection from `Size`.
 */
using Evtero.Graphics;
using Evtero.Graphics.States;

namespace Evtero.Renderers
{
	public class RenderTargetTextureRenderer : RenderTargetRenderer
	{
		private readonly TextureRenderer _textureRenderer;
		private ProjectionState _projectionState;

		public Texture2D Texture;

		public RenderTargetTextureRenderer(RenderSupport renderSupport)
			: base(renderSupport)
		{
			_textureRenderer = new TextureRenderer();
			_textureRenderer.StretchMode = StretchMode.Fill;
		}

		public override void Initialize()
		{
			base.Initialize();

			_textureRenderer.Size = Size;
			_projectionState = Device.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(0, 0, Size.Width, Size.Height));
		}

		protected override void DoRender(GameTime time)
		{
			_textureRenderer.Texture = Texture;

			Device.SetRenderTarget(RenderTarget);
			// Cleared to transparent first; where the quad covers the target, the copy replaces
			// those pixels because blending is off.
			Device.Clear(Color.Transparent);

			RenderSupport.BatchStateManager.Begin();
			RenderSupport.BatchStateManager.PushStates(RenderSupport.BlendStatesManager.Disabled, RenderSupport.SamplerStatesManager.LinearClamp, RenderSupport.RasterizerContextBuilder.Disabled, RenderSupport.StencilStatesManager.Disabled, _projectionState, null);

			_textureRenderer.Draw(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, Color.White, RenderSupport.QuadBatch);

			RenderSupport.BatchStateManager.End();

			Device.SetRenderTarget(null);
		}
	}
}
