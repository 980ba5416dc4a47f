/*
 * Before each light map render, places the light spot and sizes it. The center is the light's
 * world position taken into the light map's local space and divided by the render size. The size
 * is SpotRenderSize scaled by the light's world transform, the light map's inverse scale and the
 * same division. Center and SpotSize are set before base.DoRender runs.
 */
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Renderers
{
	public class TransformLightMapRenderer : LightMapRenderer
	{
		public TransformModel LightTransform;
		public TransformModel LightMapRenderTransform;
		public Size LightMapRenderSize;
		public Size SpotRenderSize;

		public TransformLightMapRenderer(RenderSupport renderSupport)
			: base(renderSupport)
		{
		}

		protected override void DoRender(GameTime time)
		{
			// derive center
			Vector2D center = LightMapRenderTransform.InvertTransformVector(LightTransform.worldPosition);
			var invRenderScale = new Vector2D(1f/LightMapRenderSize.Width, 1f/LightMapRenderSize.Height);
			Vector2D.Multiply(ref center, ref invRenderScale, out center);
			
			// derive size
			Vector2D spotScale = Matrix2D.ExtractInvScale(ref LightMapRenderTransform.worldTransform);
			Matrix2D.Multiply(ref LightTransform.worldTransform, ref spotScale, out spotScale);
			Vector2D.Multiply(ref spotScale, ref invRenderScale, out spotScale);
			SpotSize = new Vector2D(
				SpotRenderSize.Width*spotScale.X,
				SpotRenderSize.Height*spotScale.Y);
			
			this.Center = center;

			base.DoRender(time);
		}
	}
}
