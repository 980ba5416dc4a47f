/*
 * Renders its content into a render target, makes a blurred copy of it, and draws the blur with
 * the sharp content on top to form a glow. The base Renderer's target texture feeds
 * _renderTargetTextureRenderer, whose target texture feeds BlurRenderer, and Draw sends
 * BlurRenderer's result and then the base target through TextureRenderer. OnInitialize builds this
 * chain after the helper renderers are initialized on the loading thread. Update adds both helpers
 * to the game's render-target pass on every update, and OnDeinitialize removes them and releases
 * them.
 */
using OpenTK;

using Evtero.Components;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V2 {
    /// <summary>
    ///     RenderTargetSceneObject which has BlurTextureRenderer to make glow effects.
    /// </summary>
    public class GlowSceneObject : RenderTargetSceneObject {
        /// <summary>
        /// Middle stage between the base render target and the blur: it takes
        /// Renderer.TargetTexture as input, and its own target texture becomes BlurRenderer's
        /// input.
        /// </summary>
        private readonly RenderTargetTextureRenderer _renderTargetTextureRenderer;
        /// <summary>
        /// Makes the blurred texture that is drawn beneath the content; its color, blur extents,
        /// alpha multiplier, size and mode are set through the property map.
        /// </summary>
        public readonly BlurTextureRenderer BlurRenderer;
        /// <summary>
        /// Draws both the blurred texture and the sharp texture in Draw, and is pointed at each
        /// source just before each of its two draws.
        /// </summary>
        public readonly TextureRenderer TextureRenderer;

        /// <summary>
        ///     Default glow scene object's property map. Put operators for properties here.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        /// <summary>
        /// The typed DimensionSource and DimensionSourceScale entries and their "2" variants write
        /// the same TextureRenderer fields, the latter through an int cast, so either name can set
        /// them.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map) {
            #region Coordinatesystem Property

            // CoordinateSystem, Premultiplied and ClearMode go to the base Renderer. Premultiplied
            // is copied onto the helper renderers only in OnInitialize, so setting it later does
            // not reach them through this class.
            map.Register<GlowSceneObject, Rectangle>(
                "CoordinateSystem",
                (o, v) => o.Renderer.CoordinateSystem = v,
                o => o.Renderer.CoordinateSystem,
                default(Rectangle));

            #endregion

            #region Premultiplied Property

            map.Register<GlowSceneObject, bool>(
                "Premultiplied",
                (o, v) => o.Renderer.Premultiplied = v,
                o => o.Renderer.Premultiplied,
                true);

            #endregion

            #region DimensionSource

            map.Register<GlowSceneObject, StretchMode>(
                "DimensionSource",
                (o, v) => o.TextureRenderer.StretchMode = v,
                o => o.TextureRenderer.StretchMode,
                StretchMode.None);

            #endregion

            #region DimensionSourceScale Property

            map.Register<GlowSceneObject, StretchDirection>(
                "DimensionSourceScale",
                (o, v) => o.TextureRenderer.StretchDirection = v,
                o => o.TextureRenderer.StretchDirection,
                StretchDirection.Both);

            #endregion

            #region DimensionSource2

            map.Register<GlowSceneObject, int>(
                "DimensionSource2",
                (o, v) => o.TextureRenderer.StretchMode = (StretchMode) v,
                o => (int) o.TextureRenderer.StretchMode,
                0);

            #endregion

            #region DimensionSourceScale2 Property

            map.Register<GlowSceneObject, int>(
                "DimensionSourceScale2",
                (o, v) => o.TextureRenderer.StretchDirection = (StretchDirection) v,
                o => (int) o.TextureRenderer.StretchDirection,
                0);

            #endregion

            #region GlowColor Property

            map.Register<GlowSceneObject, Color>(
                "GlowColor",
                (o, v) => o.BlurRenderer.Color = v,
                o => o.BlurRenderer.Color,
                Color.White);

            #endregion

            #region BlurWidth Property

            map.Register<GlowSceneObject, float>(
                "BlurWidth",
                (o, v) => o.BlurRenderer.BlurWidth = v,
                o => o.BlurRenderer.BlurWidth,
                0.0f);

            #endregion

            #region BlurHeight Property

            map.Register<GlowSceneObject, float>(
                "BlurHeight",
                (o, v) => o.BlurRenderer.BlurHeight = v,
                o => o.BlurRenderer.BlurHeight,
                0.0f);

            #endregion

            #region GlowStrength Property

            // GlowStrength sets the blur renderer's alpha multiplier; no field of this class holds
            // it.
            map.Register<GlowSceneObject, float>(
                "GlowStrength",
                (o, v) => o.BlurRenderer.AlphaMultiplier = v,
                o => o.BlurRenderer.AlphaMultiplier,
                0.0f);

            #endregion

            #region Width Property

            map.Register<GlowSceneObject, int>(
                "Width",
                (o, v) => o.Width = v,
                o => o.Width,
                0);

            #endregion

            #region Height Property

            map.Register<GlowSceneObject, int>(
                "Height",
                (o, v) => o.Height = v,
                o => o.Height,
                0);

            #endregion

            #region BlurTargetSize Property

            // BlurTargetSize sets only BlurRenderer.Size. _renderTargetTextureRenderer copies that
            // size only in OnInitialize, so a change made after initialization reaches the blur
            // but not the middle stage.
            map.Register<GlowSceneObject, Size>(
                "BlurTargetSize",
                (o, v) => o.BlurRenderer.Size = v,
                o => o.BlurRenderer.Size,
                default(Size));

            #endregion

            #region RenderTargetRendererMode Property

            // Uses the Mode property rather than Renderer.Mode, so all three render-target
            // renderers switch together.
            map.Register<GlowSceneObject, int>(
                "Mode",
                (o, v) => o.Mode = (RenderTargetRendererMode) v,
                o => (int) o.Mode,
                0);

            #endregion

            #region ClearMode Property

            map.Register<GlowSceneObject, int>(
                "ClearMode",
                (o, v) => o.Renderer.ClearMode = (ClearMode) v,
                o => (int) o.Renderer.ClearMode,
                0);

            #endregion

            // The SceneObject base properties are added after the glow-specific entries.
            return SceneObject.RegisterProperties(map);
        }

        /// <summary>
        ///     Constructs GlowSceneObject.
        /// </summary>
        /// <param name="game">Game which will update and render this object.</param>
        public GlowSceneObject(Game game)
            : base(game) {
            _renderTargetTextureRenderer = new RenderTargetTextureRenderer(RenderSupport);
            BlurRenderer = new BlurTextureRenderer(RenderSupport);
            BlurRenderer.Function = TextureFunction.Replace;
            TextureRenderer = new TextureRenderer();
        }

        /// <summary>
        ///     Gets or sets RenderTargetRendererMode.
        /// </summary>
        public RenderTargetRendererMode Mode {
            get {
                return Renderer.Mode;
            }
            // Keeps the base renderer and both helpers on the same mode; setting Renderer.Mode
            // directly would leave the helpers on the old one.
            set {
                Renderer.Mode = value;
                _renderTargetTextureRenderer.Mode = value;
                BlurRenderer.Mode = value;
            }
        }

        protected override void ProceedToChildren(Event e) {
            // Passes the event through the inverse of this object's transform before any child
            // receives it, so children get coordinates relative to this object.
            e = TouchEventTransformer.DefaultTouchTransformer.InvertTransform(e, TransformModel);
            base.ProceedToChildren(e);
        }

        protected override void OnInvalidate() {
            base.OnInvalidate();
            // Marking both helpers dirty makes the blur chain rebuild along with the base render
            // target when this object is invalidated.
            BlurRenderer.Dirty = true;
            _renderTargetTextureRenderer.Dirty = true;
        }

        protected override void OnInitialize() {
            base.OnInitialize();

            // Copied once, before the helpers are initialized, so the middle stage matches the
            // base renderer's premultiplication and the blur's size.
            _renderTargetTextureRenderer.Premultiplied = Renderer.Premultiplied;
            _renderTargetTextureRenderer.Size = BlurRenderer.Size;

            BlurRenderer.Premultiplied = Renderer.Premultiplied;

            // Helper initialization is handed to the loading thread environment. The texture links
            // below are assigned only after this call returns.
            Game.Platform.LoadingThreadEnvironment.Marshal(
                () => {
                    _renderTargetTextureRenderer.Initialize();
                    BlurRenderer.Initialize();
                });

            // Links the chain: base target, then middle renderer, then its target texture, then
            // blur input.
            _renderTargetTextureRenderer.Texture = Renderer.TargetTexture;
            BlurRenderer.Texture = _renderTargetTextureRenderer.TargetTexture;
        }

        protected override void OnDeinitialize() {
            base.OnDeinitialize();

            // Removal from the render-target pass goes through the game's context marshaller, and
            // deinitialization goes through the loading thread, matching the threads Update and
            // OnInitialize use for these renderers.
            ContextMarshaller.Marshal(
                Game,
                () => {
                    Game.RenderTargetPass.Remove(_renderTargetTextureRenderer);
                    Game.RenderTargetPass.Remove(BlurRenderer);
                });

            Game.Platform.LoadingThreadEnvironment.Marshal(
                () => {
                    _renderTargetTextureRenderer.Deinitialize();
                    BlurRenderer.Deinitialize();
                });
        }

        /// <summary>
        ///     Update method.
        /// </summary>
        /// <param name="time">GameTime object.</param>
        /// <param name="transform">Transform model.</param>
        /// <param name="colorModel">Optional color correction model.</param>
        /// <param name="customModels">Array of custom models.</param>
        public override void Update(
            GameTime time,
            TransformModel transform,
            ColorCorrectionModel colorModel,
            AbstractModel[] customModels) {
            base.Update(time, transform, colorModel, customModels);

            // Both helpers are added on every update, the middle stage first and the blur second.
            // This matches the chain, since the blur reads the middle stage's target texture.
            Game.RenderTargetPass.Add(_renderTargetTextureRenderer);
            Game.RenderTargetPass.Add(BlurRenderer);

            // Copies this object's blend state and effect onto the base renderer on each update,
            // so changes to them apply at the next render.
            Renderer.BlendState = BlendState;
            Renderer.Effect = Effect;
        }

        /// <summary>
        ///     Draw method.
        /// </summary>
        /// <param name="time">GameTime object.</param>
        /// <param name="renderSupport">RenderSupport instance.</param>
        public override void Draw(GameTime time, RenderSupport renderSupport) {
            // The pushed states cover both texture draws below, and the PopStates call at the end
            // of Draw restores them.
            renderSupport.BatchStateManager.PushStates(
                BlendState,
                SamplerState,
                RasterizerContext,
                StencilState,
                ProjectionState,
                Effect);

            // Set on every draw so both quads cover this object's current size.
            TextureRenderer.Size = Size;

            // The blurred texture is drawn first so the sharp content drawn next lands on top of
            // it, with the blur showing around it as the glow.
            TextureRenderer.Texture = BlurRenderer.TargetTexture;

            var color = TransformModel.worldColor;

            TextureRenderer.Draw(
                TransformModel.worldPosition,
                TransformModel.origin,
                TransformModel.worldTransform,
                color,
                renderSupport.QuadBatch);

            // Uses the same position, origin, transform and color as the blur pass, so the two
            // layers line up exactly.
            TextureRenderer.Texture = Renderer.TargetTexture;

            TextureRenderer.Draw(
                TransformModel.worldPosition,
                TransformModel.origin,
                TransformModel.worldTransform,
                TransformModel.worldColor,
                renderSupport.QuadBatch);

            renderSupport.BatchStateManager.PopStates();
        }
    }
}
