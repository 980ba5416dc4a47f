/*
 * Loads a SkinnedMesh by name through the injected content manager and gives it to the inherited
 * renderer's interpolator at initialization. MeshName must be set before OnInitialize; a null or
 * empty name skips the load.
 */
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class SkinnerSceneObject : SkinnedMeshRendererSceneObject
    {
        public readonly IContentManager ContentManager;
        public string MeshName;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        public static new readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SkinnerSceneObject, string>("MeshName",
                                                       (o, v) => o.MeshName = v,
                                                         o => o.MeshName);
            // Chains to the base registrations so the interpolator properties stay reachable under
            // this type.
            return SkinnedMeshRendererSceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public SkinnerSceneObject(Game game, IContentManager manager)
            : base(game)
        {
            ContentManager = manager;
        }
        #endregion
        #region initialization
        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (!string.IsNullOrEmpty(MeshName))
            {
                // Loaded after base.OnInitialize; the result replaces whatever mesh the
                // interpolator held.
                SkinnedMeshRenderer.SkinnedMeshInterpolator.SkinnedMesh = ContentManager.Load<SkinnedMesh>(MeshName);
            }
        }
        #endregion
    }
}
