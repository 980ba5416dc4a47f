/*
 * Mesh scene object that loads its mesh by name through an IContentManager when it initializes.
 * The loaded mesh is placed in the renderer's interpolator.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Scene.V2
{
    public class MeshSceneObject : MeshRendererSceneObject
    {
        public readonly IContentManager ContentManager;
        /// <summary>
        /// Must be set before initialization; a later change has no effect until OnInitialize runs
        /// again.
        /// </summary>
        public string MeshName;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<MeshSceneObject, string>("MeshName", (o, v) => o.MeshName = v, o => o.MeshName);
            return MeshRendererSceneObject.RegisterProperties(map);
        }

        public static readonly new PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        public MeshSceneObject(Game game, IContentManager manager) : base(game)
        {
            ContentManager = manager;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // With a null or empty name, the interpolator's mesh is left as it is.
            if (!string.IsNullOrEmpty(MeshName))
            {
                MeshRenderer.MeshInterpolator.Mesh = ContentManager.Load<Mesh>(MeshName);
            }
        }
    }
}
