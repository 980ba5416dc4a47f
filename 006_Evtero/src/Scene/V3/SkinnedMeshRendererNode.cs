/*
 * Scene node that draws a skinned mesh and exposes properties that drive its interpolator. The six
 * registered properties read and write fields of SkinnedMeshRenderer.SkinnedMeshInterpolator
 * directly, so the node stores no copies. Draw hands the renderer the node's world color and the
 * mesh batch from the render support. The mesh itself is not loaded here; SkinnerNode fills
 * SkinnedMeshInterpolator.SkinnedMesh by name.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.AudioPlayers;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class SkinnedMeshRendererNode : AbstractNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        /// <summary>
        /// Readonly and created in the constructor, so every property accessor can dereference it
        /// without a null check.
        /// </summary>
        public readonly SkinnedMeshRenderer SkinnedMeshRenderer;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        /// <summary>
        /// Position and UV interpolation each have a start, an end and an amount, all set
        /// independently with no range checking. The map then chains to AbstractNode for the shared
        /// properties.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SkinnedMeshRendererNode, int>(
                "StartPosition",
                (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartPosition = v,
                o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartPosition,
                0
            );
            map.Register<SkinnedMeshRendererNode, int>(
                "EndPosition",
                (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndPosition = v,
                o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndPosition,
                0
            );
            map.Register<SkinnedMeshRendererNode, float>(
                "AmountPosition",
                (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountPosition = v,
                o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountPosition,
                0
            );
            map.Register<SkinnedMeshRendererNode, int>(
                "StartUv",
                (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartUv = v,
                o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartUv,
                0
            );
            map.Register<SkinnedMeshRendererNode, int>(
                "EndUv",
                (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndUv = v,
                o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndUv,
                0
            );
            map.Register<SkinnedMeshRendererNode, float>(
                "AmountUv",
                (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountUv = v,
                o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountUv,
                0
            );
            return AbstractNode.RegisterProperties(map);
        }

        public SkinnedMeshRendererNode(Game game)
            : base(game)
        {
            SkinnedMeshRenderer = new SkinnedMeshRenderer();
        }

        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            // Only worldColor is taken from the transform model; position, origin and transform
            // are not passed to the mesh renderer.
            SkinnedMeshRenderer.Draw(TransformModel.worldColor, renderSupport.MeshBatch);
        }
    }
}
