/*
 * Loads a TexturedSkinnedMesh by name at initialization and splits it across the inherited
 * SkinnedMeshRenderer: the skinned mesh goes to its interpolator and the texture to the renderer.
 * With a null or empty MeshName nothing is loaded, so the renderer keeps whatever mesh and texture
 * it already had.
 */
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class TexturedSkinnerSceneObject : SkinnedMeshRendererSceneObject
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
            map.Register<TexturedSkinnerSceneObject, string>("MeshName",
                                                       (o, v) => o.MeshName = v,
                                                         o => o.MeshName);
            // Chains to the base registrations, so the six interpolator properties remain settable
            // on this type.
            return SkinnedMeshRendererSceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public TexturedSkinnerSceneObject(Game game, IContentManager manager)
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
                // Both parts come from one load and are assigned after base.OnInitialize, keeping
                // mesh and texture paired.
                var texturedMesh = ContentManager.Load<TexturedSkinnedMesh>(MeshName);
                SkinnedMeshRenderer.SkinnedMeshInterpolator.SkinnedMesh = texturedMesh.SkinnedMesh;
                SkinnedMeshRenderer.Texture = texturedMesh.Texture;
            }
        }
        #endregion
    }
}
