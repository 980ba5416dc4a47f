/*
 * A scene node that draws a blurred, coloured copy of a texture through a BlurTextureRenderer and
 * exposes the result as its texture source. Its settings are registered in a static PropertyMap
 * whose setters and getters forward to the renderer. Renderer setup and teardown are handed to the
 * loading thread environment, and each Update adds the renderer to the game's render target pass.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
	public class GlowNode : AbstractNode, ITextureSourceHolder
	{
		/// <summary>
		/// Built once for the type; RegisterProperties chains to AbstractNode's, so base properties
		/// are also included.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());


		public readonly BlurTextureRenderer Renderer;


		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}


		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<GlowNode, Size>("TargetSize", (o, v) => o.Renderer.Size = v, o => o.Renderer.Size, default(Size));
			map.Register<GlowNode, bool>("Premultiplied", (o, v) => o.Renderer.Premultiplied = v, o => o.Renderer.Premultiplied, true);
			map.Register<GlowNode, float>("GlowWidth", (o, v) => o.Renderer.BlurWidth = v, o => o.Renderer.BlurWidth, 0.0f);
			map.Register<GlowNode, float>("GlowHeight", (o, v) => o.Renderer.BlurHeight = v, o => o.Renderer.BlurHeight, 0.0f);
			map.Register<GlowNode, Color>("GlowColor", (o, v) => o.Renderer.Color = v, o => o.Renderer.Color, Color.White);
			map.Register<GlowNode, float>("AlphaMultiplier", (o, v) => o.Renderer.AlphaMultiplier = v, o => o.Renderer.AlphaMultiplier, 0.0f);
			// Mode is exposed as an int and cast to and from RenderTargetRendererMode, with
			// default 0.
			map.Register<GlowNode, int>("Mode", (o, v) => o.Renderer.Mode = (RenderTargetRendererMode) v, o => (int) o.Renderer.Mode, 0);

			return AbstractNode.RegisterProperties(map);
		}


		public GlowNode(Game game) : base(game)
		{
			Renderer = new BlurTextureRenderer(RenderSupport);
			Renderer.Function = TextureFunction.Replace;
		}


		protected override void OnInitialize()
		{
			base.OnInitialize();
			
			// Renderer.Initialize is passed to the loading thread environment instead of being
			// called directly.
			Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Initialize);
		}


		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();

			// Removal from the render target pass is marshalled before the renderer's Deinitialize
			// is queued.
			ContextMarshaller.Marshal<BlurTextureRenderer>(Game, Game.RenderTargetPass.Remove, Renderer);
			Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Deinitialize);
		}


		public override void Update(GameTime time, Models.TransformModel transform, Models.AbstractModel[] customModels)
		{
			base.Update(time, transform, customModels);
			// The renderer is added again on every update of this node.
			Game.RenderTargetPass.Add(Renderer);
		}


		public ITextureSource TextureSource
		{
			get { return Renderer; }
		}
	}
}
