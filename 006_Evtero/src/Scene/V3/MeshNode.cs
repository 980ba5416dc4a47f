/*
 * Loads a named mesh from content during initialization and assigns it to the inherited renderer's
 * interpolator. An empty or null name leaves the interpolator's mesh untouched.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class MeshNode : MeshRendererNode
	{
		public readonly IContentManager ContentManager;
		public string MeshName;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<MeshNode, string>("MeshName", delegate(MeshNode o, string v)
			{
				o.MeshName = v;
			}, (MeshNode o) => o.MeshName);
			// MeshName is registered here, then the renderer node's interpolation properties are
			// added to the same map.
			return MeshRendererNode.RegisterProperties(map);
		}

		public MeshNode(Game game, IContentManager manager) : base(game)
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(MeshName))
			{
				// Set after base initialization, so anything the base sets up runs before the mesh
				// is assigned.
				MeshRenderer.MeshInterpolator.Mesh = ContentManager.Load<Mesh>(MeshName);
			}
		}
	}
}
