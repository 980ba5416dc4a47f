/*
 * A mesh-rendering node whose mesh is named by a string property; at initialization it loads a
 * textured mesh through the given content manager and hands its mesh and texture to the inherited
 * renderer.
 */
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;

namespace Evtero.Scene.V3
{
	public class TexturedMeshNode : MeshRendererNode
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public readonly IContentManager ContentManager;

		public string MeshName;

		public override PropertyMap GetPropertyMap() { return PropertyMap; }

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<TexturedMeshNode, string>("MeshName", (o, v) => o.MeshName = v, o => o.MeshName);
			return MeshRendererNode.RegisterProperties(map);
		}

		public TexturedMeshNode(Game game, IContentManager manager)
			: base(game)
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// With no name set, nothing is loaded, and the renderer keeps whatever mesh and
			// texture it already had.
			if (!string.IsNullOrEmpty(MeshName))
			{
				var texturedMesh = ContentManager.Load<TexturedMesh>(MeshName);
				MeshRenderer.MeshInterpolator.Mesh = texturedMesh.Mesh;
				MeshRenderer.Texture = texturedMesh.Texture;
			}
		}
	}
}
