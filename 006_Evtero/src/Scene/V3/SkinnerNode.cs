/*
 * Adds a mesh name to SkinnedMeshRendererNode and loads that mesh through the content manager when
 * the node initializes.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.AudioPlayers;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class SkinnerNode : SkinnedMeshRendererNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public readonly IContentManager ContentManager;

        public string MeshName;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SkinnerNode, string>(
                "MeshName",
                (o, v) => o.MeshName = v,
                o => o.MeshName
            );

            // Chains to the parent class so the interpolator properties can still be reached by
            // name.
            return SkinnedMeshRendererNode.RegisterProperties(map);
        }

        public SkinnerNode(Game game, IContentManager manager)
            : base(game)
        {
            ContentManager = manager;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // MeshName is read only at this point, so it must be set before initialization. A null
            // or empty name leaves the mesh unset, and changing the name afterwards does not
            // reload anything.
            if (!string.IsNullOrEmpty(MeshName))
            {
                SkinnedMeshRenderer.SkinnedMeshInterpolator.SkinnedMesh = ContentManager.Load<SkinnedMesh>(MeshName);
            }
        }
    }
}
