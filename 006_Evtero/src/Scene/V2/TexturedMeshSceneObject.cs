/*
 * Loads a TexturedMesh by name at initialization and splits it across the inherited MeshRenderer:
 * the mesh goes to its interpolator and the texture to the renderer itself. With a null or empty
 * MeshName nothing is loaded and the renderer keeps its current mesh and texture.
 */
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class TexturedMeshSceneObject : MeshRendererSceneObject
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
            map.Register<TexturedMeshSceneObject, string>("MeshName",
                                                       (o, v) => o.MeshName = v,
                                                         o => o.MeshName);
            // Chains to the base registrations so the mesh renderer's properties stay available
            // under this type.
            return MeshRendererSceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public TexturedMeshSceneObject(Game game, IContentManager manager)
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
                // Mesh and texture come from one load, so the pair assigned to the renderer always
                // belongs to the same asset.
                var texturedMesh = ContentManager.Load<TexturedMesh>(MeshName);
                MeshRenderer.MeshInterpolator.Mesh = texturedMesh.Mesh;
                MeshRenderer.Texture = texturedMesh.Texture;
            }
        }
        #endregion
    }
}
