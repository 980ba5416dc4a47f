/*
 * Scene object that draws through a MeshRenderer. Its properties set the start, end and blend
 * amount of the mesh interpolator, for positions and for UVs. Drawing passes this object's world
 * transform values and the shared mesh batch. No mesh is assigned here.
 */
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Graphics;

namespace Evtero.Scene.V2
{
    public class MeshRendererSceneObject : SceneObject
    {
        public readonly MeshRenderer MeshRenderer;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            // The six properties pair up: StartPosition, EndPosition and AmountPosition for vertex
            // positions, and StartUv, EndUv and AmountUv for UVs.
            map.Register<MeshRendererSceneObject, int>("StartPosition", (o, v) => o.MeshRenderer.MeshInterpolator.StartPosition = v, o => o.MeshRenderer.MeshInterpolator.StartPosition);
            map.Register<MeshRendererSceneObject, int>("EndPosition", (o, v) => o.MeshRenderer.MeshInterpolator.EndPosition = v, o => o.MeshRenderer.MeshInterpolator.EndPosition);
            map.Register<MeshRendererSceneObject, float>("AmountPosition", (o, v) => o.MeshRenderer.MeshInterpolator.AmountPosition = v, o => o.MeshRenderer.MeshInterpolator.AmountPosition);
            map.Register<MeshRendererSceneObject, int>("StartUv", (o, v) => o.MeshRenderer.MeshInterpolator.StartUv = v, o => o.MeshRenderer.MeshInterpolator.StartUv);
            map.Register<MeshRendererSceneObject, int>("EndUv", (o, v) => o.MeshRenderer.MeshInterpolator.EndUv = v, o => o.MeshRenderer.MeshInterpolator.EndUv);
            map.Register<MeshRendererSceneObject, float>("AmountUv", (o, v) => o.MeshRenderer.MeshInterpolator.AmountUv = v, o => o.MeshRenderer.MeshInterpolator.AmountUv);
            return SceneObject.RegisterProperties(map);
        }

        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        public MeshRendererSceneObject(Game game) : base(game)
        {
            MeshRenderer = new MeshRenderer();
        }

        /// <summary>
        /// Uses the world position, origin, world transform and world color that are already held
        /// in TransformModel.
        /// </summary>
        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            MeshRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform,
                TransformModel.worldColor, renderSupport.MeshBatch);
        }
    }
}
