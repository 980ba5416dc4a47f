/*
 * Owns a SkinnedMeshRenderer and draws it into the mesh batch tinted by the world color. The six
 * registered properties reach straight into the renderer's SkinnedMeshInterpolator: a start index,
 * end index and float amount for positions, and the same triple for UVs, each with a registered
 * default of 0. The mesh itself is assigned elsewhere, as the subclasses that load one by name do.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
namespace Evtero.Scene.V2
{
    public class SkinnedMeshRendererSceneObject : SceneObject
    {
        public readonly SkinnedMeshRenderer SkinnedMeshRenderer;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        /// <summary>
        /// Built once for the type; subclasses hide it with their own map and call
        /// RegisterProperties here to include these entries.
        /// </summary>
        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // Each lambda reads and writes the interpolator directly, so the value is stored in
            // the renderer, not on this scene object; the trailing 0 is the registered default.
            map.Register<SkinnedMeshRendererSceneObject, int>("StartPosition",
                                                              (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartPosition = v,
                                                              o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartPosition,
                                                              0);

            map.Register<SkinnedMeshRendererSceneObject, int>("EndPosition",
                                                              (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndPosition = v,
                                                              o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndPosition,
                                                              0);

            map.Register<SkinnedMeshRendererSceneObject, float>("AmountPosition",
                                                              (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountPosition = v,
                                                              o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountPosition,
                                                              0);

            map.Register<SkinnedMeshRendererSceneObject, int>("StartUv",
                                                              (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartUv = v,
                                                              o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.StartUv,
                                                              0);

            map.Register<SkinnedMeshRendererSceneObject, int>("EndUv",
                                                              (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndUv = v,
                                                              o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.EndUv,
                                                              0);

            map.Register<SkinnedMeshRendererSceneObject, float>("AmountUv",
                                                              (o, v) => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountUv = v,
                                                              o => o.SkinnedMeshRenderer.SkinnedMeshInterpolator.AmountUv,
                                                              0);
            // Continues with SceneObject's registrations, so the map also carries the general
            // scene-object properties.
            return SceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public SkinnedMeshRendererSceneObject(Game game)
            : base(game)
        {
            // Created in the constructor and readonly, so the interpolator the property lambdas
            // reach exists as soon as the object does, before any property is set.
            SkinnedMeshRenderer = new SkinnedMeshRenderer();
        }
        #endregion
        #region drawing
        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            // Only the world color is handed to the renderer along with the mesh batch.
            SkinnedMeshRenderer.Draw(TransformModel.worldColor, renderSupport.MeshBatch);
        }
        #endregion
    }
}
