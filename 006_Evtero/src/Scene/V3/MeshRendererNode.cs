/*
 * Wraps a mesh renderer as a scene node. The renderer is created once in the constructor and held
 * for the node's lifetime. Its interpolator's endpoints and blend amounts, for both positions and
 * UVs, are exposed as properties. Drawing hands the node's world transform data and the shared
 * mesh batch to the renderer.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class MeshRendererNode : AbstractNode
	{
		/// <summary>
		/// Readonly, so subclasses such as the mesh-loading node change its contents but never
		/// replace the renderer itself.
		/// </summary>
		public readonly MeshRenderer MeshRenderer;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			// Each property reads and writes straight through to the interpolator, so the node
			// keeps no copy of its own. Start and end are integer indices, and the matching Amount
			// value is a float that blends between them.
			map.Register<MeshRendererNode, int>("StartPosition", delegate(MeshRendererNode o, int v)
			{
				o.MeshRenderer.MeshInterpolator.StartPosition = v;
			}, (MeshRendererNode o) => o.MeshRenderer.MeshInterpolator.StartPosition, 0);
			map.Register<MeshRendererNode, int>("EndPosition", delegate(MeshRendererNode o, int v)
			{
				o.MeshRenderer.MeshInterpolator.EndPosition = v;
			}, (MeshRendererNode o) => o.MeshRenderer.MeshInterpolator.EndPosition, 0);
			map.Register<MeshRendererNode, float>("AmountPosition", delegate(MeshRendererNode o, float v)
			{
				o.MeshRenderer.MeshInterpolator.AmountPosition = v;
			}, (MeshRendererNode o) => o.MeshRenderer.MeshInterpolator.AmountPosition, 0f);
			// The UV settings mirror the position settings and are stored in separate interpolator
			// fields, so UVs can blend independently of positions.
			map.Register<MeshRendererNode, int>("StartUv", delegate(MeshRendererNode o, int v)
			{
				o.MeshRenderer.MeshInterpolator.StartUv = v;
			}, (MeshRendererNode o) => o.MeshRenderer.MeshInterpolator.StartUv, 0);
			map.Register<MeshRendererNode, int>("EndUv", delegate(MeshRendererNode o, int v)
			{
				o.MeshRenderer.MeshInterpolator.EndUv = v;
			}, (MeshRendererNode o) => o.MeshRenderer.MeshInterpolator.EndUv, 0);
			map.Register<MeshRendererNode, float>("AmountUv", delegate(MeshRendererNode o, float v)
			{
				o.MeshRenderer.MeshInterpolator.AmountUv = v;
			}, (MeshRendererNode o) => o.MeshRenderer.MeshInterpolator.AmountUv, 0f);
			return AbstractNode.RegisterProperties(map);
		}

		public MeshRendererNode(Game game) : base(game)
		{
			MeshRenderer = new MeshRenderer();
		}

		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
			// Uses the world-space values held in TransformModel and draws into the mesh batch
			// rather than the quad batch the text nodes use. No base Draw call is made.
			MeshRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.MeshBatch);
		}
	}
}
