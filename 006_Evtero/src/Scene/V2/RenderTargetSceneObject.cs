/*
 * Renders its children into an off-screen target and exposes the result as a texture source.
 * Children are updated against the object's own fresh transform and color models rather than the
 * parent's, so they are placed in the target's space. The renderer is queued on the game's
 * render-target pass on each Update and again when the graphics context becomes ready, while Draw
 * does nothing itself. Size is fixed from Width and Height at initialization, and the renderer's
 * setup and teardown are marshalled to the platform's loading-thread environment. Adding or
 * removing a child, or calling Invalidate, marks the renderer dirty.
 */
using Evtero.Components;
using Evtero.Scene;
using Evtero.Renderers;
using Evtero.Graphics;

namespace Evtero.Scene.V2
{
	public class RenderTargetSceneObject : SceneObject, ITextureSourceHolder
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());
		
		/// <summary>
		/// Fresh models with their world values computed in the constructor; they are handed to
		/// children in place of this object's own models.
		/// </summary>
		private readonly Evtero.Models.TransformModel _transformModel;
		private readonly Evtero.Models.ColorCorrectionModel _colorCorrection;
		
		public readonly DrawableCollectionRenderer<SceneObject> Renderer;
		
		/// <summary>
		/// Width and Height take effect only when OnInitialize sizes the renderer, so they must be
		/// set beforehand.
		/// </summary>
		public int Width;
		
		public int Height;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public override MethodMap GetMethodMap()
		{
			return MethodMap;
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<RenderTargetSceneObject, Rectangle>("CoordinateSystem", 
            	(o, v) => o.Renderer.CoordinateSystem = v,
            	o => o.Renderer.CoordinateSystem, default(Rectangle));

			map.Register<RenderTargetSceneObject, int>("Width", 
            	(o, v) => o.Width = v,
            	o => o.Width, 0);

			map.Register<RenderTargetSceneObject, int>("Height", 
            	(o, v) => o.Height = v,
            	o => o.Height, 0);

			map.Register<RenderTargetSceneObject, bool>("Premultiplied", 
            	(o, v) => o.Renderer.Premultiplied = v,
            	o => o.Renderer.Premultiplied, true);

			// Mode and ClearMode go through int so the map can carry them, and are cast to their
			// enums here.
			map.Register<RenderTargetSceneObject, int>("Mode", 
            	(o, v) => o.Renderer.Mode = (RenderTargetRendererMode)v,
            	o => (int)o.Renderer.Mode);
			
			map.Register<RenderTargetSceneObject, int>("ClearMode", 
            	(o, v) => o.Renderer.ClearMode = (ClearMode)v,
            	o => (int)o.Renderer.ClearMode);

			map.Register<RenderTargetSceneObject, Evtero.Color>("ClearColor", 
            	(o, v) => o.Renderer.ClearColor = v,
            	o => o.Renderer.ClearColor, default(Evtero.Color));
			
			return SceneObject.RegisterProperties(map);
		}

		protected static new MethodMap RegisterMethods(MethodMap map)
		{
			map.Register<RenderTargetSceneObject>("Invalidate", 
            	node => node.Invalidate());
			
			// Sets ClearFrame on the renderer rather than clearing at once.
			map.Register<RenderTargetSceneObject>("Clear", 
            	node => node.Renderer.ClearFrame = true);
			
			return SceneObject.RegisterMethods(map);
		}

		public RenderTargetSceneObject(Game game)
			: base(game)
		{
			_transformModel = new Evtero.Models.TransformModel();
			_colorCorrection = new Evtero.Models.ColorCorrectionModel();

			_transformModel.CalculateWorldParams();
			_colorCorrection.CalculateWorldParams();

			Renderer = new DrawableCollectionRenderer<SceneObject>(RenderSupport, SortedChildren);
			// Subscribed here and removed in Dispose so the graphics device stops referencing this
			// object once it is disposed.
			GraphicsDevice.GraphicsContextualReady += GraphicsDevice_GraphicsContextualReady;
		}

		private void GraphicsDevice_GraphicsContextualReady()
		{
			// The renderer is queued again only while the root is in a running game.
			if (Root.InGame())
			{ 
				this.Game.RenderTargetPass.Add(Renderer);
			}
		}

		public void Invalidate()
		{
			OnInvalidate();
		}

		protected virtual void OnInvalidate()
		{
			Renderer.Dirty = true;
		}

		protected override void OnChildAdded(SceneObject node)
		{
			base.OnChildAdded(node);
			OnInvalidate();
		}

		protected override void OnChildRemoved(SceneObject node, ComponentRemoveMode mode)
		{
			base.OnChildRemoved(node, mode);
			OnInvalidate();
		}
		
		protected override void OnInitialize()
		{
			base.OnInitialize();
			Renderer.Size = new Size(Width, Height);
			((IMarshaller)this.Game.Platform.LoadingThreadEnvironment).Marshal(Renderer.Initialize);
		}
		
		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			
			// Removal from the render-target pass is marshalled through ContextMarshaller instead
			// of being called here directly.
			ContextMarshaller.Marshal<DrawableCollectionRenderer<SceneObject>>(
              this.Game,
              this.Game.RenderTargetPass.Remove, Renderer);
			
			((IMarshaller)this.Game.Platform.LoadingThreadEnvironment).Marshal(Renderer.Deinitialize);
		}

		public override void Update(GameTime time, Evtero.Models.TransformModel transform, Evtero.Models.ColorCorrectionModel colorModel, Evtero.Models.AbstractModel[] customModels) {
			// This object's own models still follow the parent, even though its children get the
			// separate models.
			TransformModel.CalculateWorldParams(transform);
			ColorCorrectionModel.CalculateWorldParams(colorModel);

			if (Pulser != null) 
			{
				this.Game.PulserPass.Add(Pulser);
			}

			ProcessedCustomModels = ProcessCustomModels(customModels);
			
			Evtero.Components.Components<SceneObject> activeComponents = SortedChildren.ActiveComponents;
			
			SceneObject[] components = activeComponents.Collection;
			
			for (int i = 0; i < activeComponents.Count; i++)
			{
				// Children get the target's own models and an empty custom-model collection, so no
				// parent transform or reference models reach them.
				components[i].Update(time, _transformModel, _colorCorrection, SceneObject.EmptyModelCollection);
			}

			// The dirty flags are cleared only after every child has used them.
			_transformModel.WorldDirty = 0;
			_colorCorrection.WorldDirty = false;
			
			Renderer.BlendState = BlendState;
			Renderer.Effect = Effect;
			
			// Queued on every Update; Draw below is empty because output appears only through
			// TextureSource.
			this.Game.RenderTargetPass.Add(Renderer);						
		}

		public override void Draw(GameTime time, Evtero.Graphics.RenderSupport renderSupport) {}
		
		public ITextureSource TextureSource
		{
			get
			{
				// The renderer itself is the texture source, so consumers see whatever it last
				// rendered.
				return Renderer;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				GraphicsDevice.GraphicsContextualReady -= GraphicsDevice_GraphicsContextualReady;
			}
			
			base.Dispose(disposing);
		}
	}
}
