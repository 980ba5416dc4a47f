/*
 * A skinned-mesh rendering node whose mesh is named by a string property; at initialization it
 * loads a textured skinned mesh through the given content manager and passes its skinned mesh and
 * texture to the inherited skinned renderer.
 */
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;

namespace Evtero.Scene.V3
{
	public class TexturedSkinnerNode : SkinnedMeshRendererNode
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public readonly IContentManager ContentManager;

		public string MeshName;

		public override PropertyMap GetPropertyMap() { return PropertyMap; }

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<TexturedSkinnerNode, string>("MeshName", (o, v) => o.MeshName = v, o => o.MeshName);
			return SkinnedMeshRendererNode.RegisterProperties(map);
		}

		public TexturedSkinnerNode(Game game, IContentManager manager)
			: base(game)
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// Loading happens only here, so MeshName must be set before initialization; assigning
			// it later does not reload anything.
			if (!string.IsNullOrEmpty(MeshName))
			{
				var texturedSkinnedMesh = ContentManager.Load<TexturedSkinnedMesh>(MeshName);
				SkinnedMeshRenderer.SkinnedMeshInterpolator.SkinnedMesh = texturedSkinnedMesh.SkinnedMesh;
				SkinnedMeshRenderer.Texture = texturedSkinnedMesh.Texture;
			}
		}
	}
}
