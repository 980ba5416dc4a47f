/*
 * Renders its children into a render target, blurs that texture in a second pass, and draws the
 * blurred result as a single quad. OnInitialize sizes the BlurRenderer from Width and Height,
 * feeds it the base renderer's target texture, then marshals its setup to the loading thread. Each
 * Update adds the blur to the game's render-target pass, and Draw points the TextureRenderer at
 * the blur output. Touch events headed for children are inverse-transformed through this object's
 * transform, and invalidation sets the blur's Dirty flag.
 */
using Evtero.Components;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Renderers;
using Evtero.Utils;
namespace Evtero.Scene.V2
{
    public class BlurSceneObject : RenderTargetSceneObject
    {
        public readonly BlurTextureRenderer BlurRenderer;
        public readonly TextureRenderer TextureRenderer;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        public static new readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            // Each name routes to the object that owns the value: CoordinateSystem, Premultiplied
            // and ClearMode to the base Renderer, the DimensionSource pair to the
            // TextureRenderer's stretch settings, BlurWidth and BlurHeight to the BlurRenderer.
            map.Register<BlurSceneObject, Rectangle>("CoordinateSystem",
                                                     (o, v) => o.Renderer.CoordinateSystem = v,
                                                     o => o.Renderer.CoordinateSystem);
            map.Register<BlurSceneObject, int>("Width",
                                               (o, v) => o.Width = v,
                                                 o => o.Width);
            map.Register<BlurSceneObject, int>("Height",
                                               (o, v) => o.Height = v,
                                                 o => o.Height);
            map.Register<BlurSceneObject, bool>("Premultiplied",
                                                (o, v) => o.Renderer.Premultiplied = v,
                                                  o => o.Renderer.Premultiplied,
                                                  true);
            map.Register<BlurSceneObject, StretchMode>("DimensionSource",
                                                       (o, v) => o.TextureRenderer.StretchMode = v,
                                                         o => o.TextureRenderer.StretchMode,
                                                         StretchMode.None);

            map.Register<BlurSceneObject, StretchDirection>("DimensionSourceScale",
                                                            (o, v) => o.TextureRenderer.StretchDirection = v,
                                                              o => o.TextureRenderer.StretchDirection,
                                                              StretchDirection.Both);
            // Integer forms of DimensionSource and DimensionSourceScale that write the same
            // TextureRenderer fields through a cast, so the enum and int names always read back
            // the same setting.
            map.Register<BlurSceneObject, int>("DimensionSource2",
                                               (o, v) => o.TextureRenderer.StretchMode = (StretchMode)v,
                                                 o => (int)o.TextureRenderer.StretchMode, 0);

            map.Register<BlurSceneObject, int>("DimensionSourceScale2",
                                               (o, v) => o.TextureRenderer.StretchDirection = (StretchDirection)v,
                                                 o => (int)o.TextureRenderer.StretchDirection, 0);
            map.Register<BlurSceneObject, float>("BlurWidth",
                                                (o, v) => o.BlurRenderer.BlurWidth = v,
                                                  o => o.BlurRenderer.BlurWidth, 0);
            map.Register<BlurSceneObject, float>("BlurHeight",
                                                (o, v) => o.BlurRenderer.BlurHeight = v,
                                                  o => o.BlurRenderer.BlurHeight, 0);
            // Goes through the Mode property rather than Renderer.Mode, so the blur renderer gets
            // the same mode.
            map.Register<BlurSceneObject, int>("Mode",
                                               (o, v) => o.Mode = (RenderTargetRendererMode)v,
                                                 o => (int)o.Mode);
            map.Register<BlurSceneObject, int>("ClearMode",
                                               (o, v) => o.Renderer.ClearMode = (ClearMode)v,
                                                 o => (int)o.Renderer.ClearMode);
            // Continues with SceneObject's registrations, adding the general scene-object
            // properties to this map.
            return SceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public BlurSceneObject(Game game)
            : base(game)
        {
            // Only RenderSupport is given here; Size, Premultiplied and the source texture are
            // filled in during OnInitialize.
            BlurRenderer = new BlurTextureRenderer(RenderSupport);
            TextureRenderer = new TextureRenderer();
        }
        #endregion
        /// <summary>
        /// The setter keeps both renderers on one mode; the getter reads the base renderer alone.
        /// </summary>
        public RenderTargetRendererMode Mode
        {
            get
            {
                return Renderer.Mode;
            }
            set
            {
                Renderer.Mode = value;
                BlurRenderer.Mode = value;
            }
        }
        protected override void ProceedToChildren(Event e)
        {
            // Children are positioned in this object's local space, so the event is mapped back
            // through TransformModel before the base forwards it.
            e = TouchEventTransformer.DefaultTouchTransformer.InvertTransform(e, TransformModel);
            base.ProceedToChildren(e);
        }
        protected override void OnInvalidate()
        {
            base.OnInvalidate();
            BlurRenderer.Dirty = true;
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Runs after base.OnInitialize, so the render target the blur reads from is taken once
            // the base has set it up; Width and Height must already hold their final values here.
            BlurRenderer.Size = new Size(Width, Height);
            BlurRenderer.Premultiplied = Renderer.Premultiplied;
            BlurRenderer.Texture = Renderer.TargetTexture;
            // The blur's own setup is handed to the loading thread environment instead of running
            // inline.
            Game.Platform.LoadingThreadEnvironment.Marshal(BlurRenderer.Initialize);
        }
        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // Mirrors OnInitialize: the blur is taken out of the render-target pass through the
            // context marshaller, then its deinitialization is marshalled to the loading thread.
            ContextMarshaller.Marshal(Game, Game.RenderTargetPass.Remove, BlurRenderer);
            Game.Platform.LoadingThreadEnvironment.Marshal(BlurRenderer.Deinitialize);
        }
        public override void Update(GameTime time, TransformModel transform, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            base.Update(time, transform, colorModel, customModels);
            // Added on every Update, so the blur pass is only scheduled while this object is
            // updated; blend state and effect are copied to the base renderer each frame so
            // property changes reach it.
            Game.RenderTargetPass.Add(BlurRenderer);
            Renderer.BlendState = BlendState;
            Renderer.Effect = Effect;
        }
        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            // Does not call base.Draw: it pushes this object's states, draws the blurred texture
            // at the world position and transform scaled to this object's Size, then pops the
            // states so later draws see the batch as before.
            renderSupport.BatchStateManager.PushStates(BlendState, SamplerState, RasterizerContext, StencilState, ProjectionState, Effect);
            TextureRenderer.Texture = BlurRenderer.TargetTexture;
            TextureRenderer.Size = Size;
            TextureRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.QuadBatch);

            renderSupport.BatchStateManager.PopStates();
        }
    }
}
