/*
 * Wraps a TransformLightMapRenderer in a scene node and exposes it to other nodes as a texture
 * source. Properties forward directly to the renderer's settings. The renderer's Initialize and
 * Deinitialize run through the platform's loading thread environment. Each Update queues the
 * renderer in the game's render target pass, and deinitialization removes it from that pass before
 * tearing it down.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class LightMapRendererNode : AbstractNode, ITextureSourceHolder
    {
        public readonly TransformLightMapRenderer LightMapRenderer;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Each property reads and writes the renderer itself, so the renderer's fields are the
        /// only copy of these settings.
        /// </summary>
        protected static PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<LightMapRendererNode, Size> ("LightMapRenderSize",
                (o, v) => o.LightMapRenderer.Size = v, o => o.LightMapRenderer.Size, default(Size));
            map.Register<LightMapRendererNode, int> ("RaysCount",
                (o, v) => o.LightMapRenderer.RaysCount = v, o => o.LightMapRenderer.RaysCount, 0);
            map.Register<LightMapRendererNode, int> ("RayDepth",
                (o, v) => o.LightMapRenderer.RayDepth = v, o => o.LightMapRenderer.RayDepth, 0);
            map.Register<LightMapRendererNode, int> ("BlurRadius",
                (o, v) => o.LightMapRenderer.BlurRadius = v, o => 0, 0);
            map.Register<LightMapRendererNode, float> ("BlurMultiplier",
                (o, v) => o.LightMapRenderer.BlurMultiplier = v, o => o.LightMapRenderer.BlurMultiplier, 0f);
            map.Register<LightMapRendererNode, float> ("Edge",
                (o, v) => o.LightMapRenderer.Edge = v, o => o.LightMapRenderer.Edge, 0f);
            map.Register<LightMapRendererNode, Size> ("SpotSize",
                (o, v) => o.LightMapRenderer.SpotRenderSize = v, o => o.LightMapRenderer.SpotRenderSize, default(Size));
            map.Register<LightMapRendererNode, ColorF> ("DiffuseColor",
                (o, v) => o.LightMapRenderer.DiffuseColor = v, o => o.LightMapRenderer.DiffuseColor, default(ColorF));
            map.Register<LightMapRendererNode, ColorF> ("AmbientColor",
                (o, v) => o.LightMapRenderer.AmbientColor = v, o => o.LightMapRenderer.AmbientColor, default(ColorF));
            return AbstractNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        /// <summary>
        /// The renderer shares this node's TransformModel object, so whatever transform the node
        /// computes is what the light map is rendered with.
        /// </summary>
        public LightMapRendererNode (Game game) : base (game)
        {
            LightMapRenderer = new TransformLightMapRenderer (RenderSupport);
            LightMapRenderer.LightMapRenderTransform = TransformModel;
        }

        protected override void OnInitialize ()
        {
            Game.Platform.LoadingThreadEnvironment.Marshal (LightMapRenderer.Initialize);
            base.OnInitialize ();
        }

        /// <summary>
        /// Removal from the render target pass is marshalled before Deinitialize is marshalled, so
        /// the renderer leaves the pass first and is then torn down on the loading thread.
        /// </summary>
        protected override void OnDeinitialize ()
        {
            base.OnDeinitialize ();

            ContextMarshaller.Marshal (Game, Game.RenderTargetPass.Remove, LightMapRenderer);

            Game.Platform.LoadingThreadEnvironment.Marshal (LightMapRenderer.Deinitialize);
        }

        /// <summary>
        /// The renderer is added on every update while the node is updated, after the base update
        /// has run, so it is queued for the render target pass each frame.
        /// </summary>
        public override void Update (GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            base.Update (time, transformModel, customModels);
            Game.RenderTargetPass.Add (LightMapRenderer);
        }

        /// <summary>
        /// Lets other nodes take the light map output through the ITextureSourceHolder interface,
        /// with the renderer itself as the source.
        /// </summary>
        public ITextureSource TextureSource { get { return LightMapRenderer; } }
    }
}
