/*
 * Wraps a BlurTextureRenderer as a scene object and exposes it as a texture source for other
 * objects. Registered properties forward directly to the renderer's fields. The renderer is
 * initialized and deinitialized through the platform's loading-thread environment, and it joins
 * the game's render-target pass on each Update.
 */
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Graphics;

namespace Evtero.Scene.V2
{
    public class Blur2SceneObject : SceneObject, ITextureSourceHolder
    {
        public readonly BlurTextureRenderer Renderer;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Adds this type's renderer properties, then chains to SceneObject.RegisterProperties so
        /// the returned map holds both sets.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<Blur2SceneObject, Size>("TargetSize", (o, v) => o.Renderer.Size = v, o => o.Renderer.Size);
            // Unlike the other registrations, this one passes a trailing argument, true.
            map.Register<Blur2SceneObject, bool>("Premultiplied", (o, v) => o.Renderer.Premultiplied = v, o => o.Renderer.Premultiplied, true);
            map.Register<Blur2SceneObject, float>("BlurWidth", (o, v) => o.Renderer.BlurWidth = v, o => o.Renderer.BlurWidth);
            map.Register<Blur2SceneObject, float>("BlurHeight", (o, v) => o.Renderer.BlurHeight = v, o => o.Renderer.BlurHeight);
            // Mode is stored as an int and cast to RenderTargetRendererMode; the cast does not
            // check that v names a defined member.
            map.Register<Blur2SceneObject, int>("Mode", (o, v) => o.Renderer.Mode = (RenderTargetRendererMode)v, o => (int)o.Renderer.Mode);
            return SceneObject.RegisterProperties(map);
        }

        /// <summary>
        /// Built once when the type is initialized and shared by every instance; GetPropertyMap
        /// returns it.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public Blur2SceneObject(Game game) : base(game)
        {
            Renderer = new BlurTextureRenderer(RenderSupport);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The renderer's Initialize is handed to the loading-thread environment rather than
            // called inline.
            Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Initialize);
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // Removal from the render-target pass goes through Game.Marshal, and Deinitialize goes
            // to the loading-thread environment, in that order.
            Game.Marshal(Game.RenderTargetPass.Remove, Renderer);
            Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Deinitialize);
        }

        public override void Update(GameTime time, Models.TransformModel transform, Models.ColorCorrectionModel colorCorrectionModel,
            Models.AbstractModel[] customModels)
        {
            // The renderer is added to the pass before base.Update runs for this object.
            Game.RenderTargetPass.Add(Renderer);
            base.Update(time, transform, colorCorrectionModel, customModels);
        }

        #region ITextureSourceHolder Members

        public ITextureSource TextureSource
        {
            get
            {
                return Renderer;
            }
        }

        #endregion
    }
}
