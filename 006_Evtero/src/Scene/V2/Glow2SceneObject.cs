/*
 * Wraps a BlurTextureRenderer to produce a glow and exposes it as a texture source. It mirrors the
 * blur object but sets the renderer's texture function to Replace. It also exposes a glow color
 * and an alpha multiplier. Setup and teardown go through the loading-thread environment. The
 * renderer joins the game's render-target pass on each Update.
 */
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Graphics;

namespace Evtero.Scene.V2
{
    public class Glow2SceneObject : SceneObject, ITextureSourceHolder
    {
        public readonly BlurTextureRenderer Renderer;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Registers this type's properties and then chains to SceneObject.RegisterProperties, so
        /// the base properties are also present.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<Glow2SceneObject, Size>("TargetSize", (o, v) => o.Renderer.Size = v, o => o.Renderer.Size);
            map.Register<Glow2SceneObject, bool>("Premultiplied", (o, v) => o.Renderer.Premultiplied = v, o => o.Renderer.Premultiplied, true);
            // GlowWidth and GlowHeight are only names over the renderer's BlurWidth and
            // BlurHeight.
            map.Register<Glow2SceneObject, float>("GlowWidth", (o, v) => o.Renderer.BlurWidth = v, o => o.Renderer.BlurWidth);
            map.Register<Glow2SceneObject, float>("GlowHeight", (o, v) => o.Renderer.BlurHeight = v, o => o.Renderer.BlurHeight);
            // Color.White is passed as the trailing argument of this registration.
            map.Register<Glow2SceneObject, Color>("GlowColor", (o, v) => o.Renderer.Color = v, o => o.Renderer.Color, Color.White);
            map.Register<Glow2SceneObject, float>("AlphaMultiplier", (o, v) => o.Renderer.AlphaMultiplier = v, o => o.Renderer.AlphaMultiplier);
            // The int is cast to RenderTargetRendererMode without checking that it is a defined
            // member.
            map.Register<Glow2SceneObject, int>("Mode", (o, v) => o.Renderer.Mode = (RenderTargetRendererMode)v, o => (int)o.Renderer.Mode);
            return SceneObject.RegisterProperties(map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public Glow2SceneObject(Game game) : base(game)
        {
            Renderer = new BlurTextureRenderer(RenderSupport);
            // Set once here; no registered property changes Function later.
            Renderer.Function = TextureFunction.Replace;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Initialize);
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // Removal from the pass is queued through Game.Marshal before Deinitialize is handed
            // to the loading-thread environment.
            Game.Marshal(Game.RenderTargetPass.Remove, Renderer);
            Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Deinitialize);
        }

        public override void Update(GameTime time, Models.TransformModel transform, Models.ColorCorrectionModel colorCorrectionModel,
            Models.AbstractModel[] customModels)
        {
            // Registered before base.Update processes the rest of this object.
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
