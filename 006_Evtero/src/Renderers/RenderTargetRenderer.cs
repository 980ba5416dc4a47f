/*
 * Base for renderers that draw into an offscreen render target exposed as a texture. Initialize
 * creates the target from Size and Premultiplied, so both must be set first. It then raises
 * TextureReady and subscribes to the device's contextual-ready event, and Deinitialize releases
 * the target and unsubscribes. Render calls DoRender on every call in EveryFrame mode, and
 * otherwise only while Dirty is set. Setting Mode, Initialize or that device event sets Dirty.
 */
using System;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Renderers
{
	public abstract class RenderTargetRenderer : IRenderTargetRenderer, ITextureSource
	{
		private RenderTargetRendererMode _mode;
		protected readonly RenderSupport RenderSupport;
		protected readonly IGraphicsDevice Device;
		protected RenderTarget2D RenderTarget;

		public bool Dirty;
		public bool Premultiplied;
		public Size Size;

		public event Action<Texture2D> TextureReady;

		protected RenderTargetRenderer(RenderSupport renderSupport)
		{
			Dirty = true;
			_mode = RenderTargetRendererMode.EveryFrame;
			RenderSupport = renderSupport;
			this.Device = renderSupport.GraphicsDevice;
			this.Premultiplied = true;
		}

		public RenderTargetRendererMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				_mode = value;
				Dirty = true;
			}
		}

		public Texture2D TargetTexture
		{
			get
			{
				return this.RenderTarget;
			}
		}

		public virtual void Initialize()
		{
			this.Dirty = true;
			this.RenderTarget = this.Device.CreateRenderTarget<RenderTarget2D>(this.Size.Width, this.Size.Height, Premultiplied);
			this.RenderTarget.AddReference();
			if (TextureReady != null)
				TextureReady((Texture2D)this.RenderTarget);

			this.Device.GraphicsContextualReady += Device_GraphicsContextualReady;
		}

		public virtual void Deinitialize()
		{
			this.RenderTarget.Release();
			this.Device.GraphicsContextualReady -= Device_GraphicsContextualReady;
		}

		protected abstract void DoRender(GameTime time);

		public void Render(GameTime time)
		{
			if (_mode == RenderTargetRendererMode.EveryFrame || Dirty)
			{
				DoRender(time);
				// Dirty is cleared after DoRender, so a Dirty flag set inside DoRender is lost.
				Dirty = false;
			}
		}

		private void Device_GraphicsContextualReady()
		{
			Dirty = true;
		}
	}
}
