/*
 * Draws through an AbstractSpriteRenderer supplied at construction. The property map exposes the
 * renderer's frame and its own alignments, which are separate from any screen alignment. Each draw
 * sizes the renderer to the bounding rectangle and passes the world position, origin, transform
 * and color together with the quad batch.
 */
namespace Evtero.Scene.V2 {
	using Evtero.Components;
	using Evtero.Graphics;
	using Evtero.Renderers;

	public class SpriteRendererSceneObject : SceneObject {

		public readonly AbstractSpriteRenderer SpriteRenderer;

		/// <summary>
		/// The new modifier hides the inherited static map, so each subclass returns its own map
		/// from GetPropertyMap.
		/// </summary>
		public readonly new static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		/// <summary>
		/// The "2" variants take raw ints and cast them to the alignment enums without a range
		/// check.
		/// </summary>
		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<SpriteRendererSceneObject, int>("Frame", (o, v) => o.SpriteRenderer.Frame = v, o => o.SpriteRenderer.Frame, 0);
			map.Register<SpriteRendererSceneObject, HAlignment>("HAlignment", (o, v) => o.SpriteRenderer.HorizontalAlignment = v, o => o.SpriteRenderer.HorizontalAlignment, HAlignment.None);
			map.Register<SpriteRendererSceneObject, VAlignment>("VAlignment", (o, v) => o.SpriteRenderer.VerticalAlignment = v, o => o.SpriteRenderer.VerticalAlignment, VAlignment.None);
			map.Register<SpriteRendererSceneObject, int>("HAlignment2", (o, v) => o.SpriteRenderer.HorizontalAlignment = (HAlignment) v, o => (int) o.SpriteRenderer.HorizontalAlignment, default(int));
			map.Register<SpriteRendererSceneObject, int>("VAlignment2", (o, v) => o.SpriteRenderer.VerticalAlignment = (VAlignment) v, o => (int) o.SpriteRenderer.VerticalAlignment, default(int));
			return SceneObject.RegisterProperties(map);
		}


		public SpriteRendererSceneObject(Game game, AbstractSpriteRenderer spriteRenderer) : base(game) {
			SpriteRenderer = spriteRenderer;
		}


		protected override void DrawSelf(GameTime time, RenderSupport renderSupport) {
			// The size is assigned on every draw before Draw is called, so a change to the
			// bounding rectangle takes effect in the same frame.
			SpriteRenderer.Size = BoundingRect.Size;
			SpriteRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.QuadBatch);
		}
	}
}
