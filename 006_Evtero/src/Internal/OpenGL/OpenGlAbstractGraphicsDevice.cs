/*
 * Implements the engine's graphics device on OpenTK ES20 calls, shared by concrete devices that
 * supply hardware details through GetDeviceSpecific. Callers set program, blend, stencil,
 * rasterizer context, textures, samplers and buffers freely. Nothing reaches GL until a draw or
 * clear, when ApplyDeviceState compares each setting with the _cur* field last sent to GL and
 * re-issues calls only for objects that differ by reference. Setting a _cur* field to null forces
 * the next draw to send that state again, and BeginFrame, SetRenderTarget and Reset rely on this.
 * Context loss and recovery from the game view switch Status, rerun Initialize and raise the ready
 * and lost events.
 */
using System;
using Evtero.Graphics;
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using Evtero.Graphics.VertexLayout;
using Evtero.Internal.OpenGL.States;
using OpenTK.Graphics.ES20;
using BufferUsage = Evtero.Graphics.Buffers.BufferUsage;
using PrimitiveType = Evtero.Graphics.PrimitiveType;

namespace Evtero.Internal.OpenGL
{
	/// <summary>
	/// GetDeviceSpecific runs inside the base constructor, so an override can read Extensions and
	/// GameView but not any field a subclass constructor assigns.
	/// </summary>
	internal abstract class OpenGlAbstractGraphicsDevice : Disposable, IGraphicsDevice
	{
		public event Action DeviceReady;
		public event Action DeviceLost;
		public event Action GraphicsContextualReady;
		public event Action GraphicsContextualLost;
		protected readonly IOpenGlGameView GameView;
		private readonly GraphicsDeviceCapabilities _useCapabilities;
		private readonly OpenGlBlendState _glBlendState;
		private readonly RasterizerContext _rasterizerContext;
		private readonly OpenGlStencilState _glStencilState;
		private readonly OpenGlSamplerState _glSamplerState;
		private readonly OpenGlVertexBuffer[] _singleVertexBuffers;
		/// <summary>
		/// Extension names from GL split on spaces, refilled at the start of each Initialize so
		/// ProcessCapabilities and subclasses can search them.
		/// </summary>
		protected string[] Extensions;
		/// <summary>
		/// The _cur* fields mirror what was last sent to GL. A null means unknown, so the next
		/// apply step sends it again.
		/// </summary>
		private OpenGlAbstractTargetView _curTargetView;
		private OpenGlShaderProgram _curProgram;
		private OpenGlBlendState _curBlendState;
		private RasterizerContext _curRasterContext;
		private OpenGlStencilState _curStensilState;
		private OpenGlVertexBuffer _curVertexBuffer;
		private OpenGlIndexBuffer _curIndexBuffer;
		private Texture[] _textures;
		private SamplerState[] _samplerStates;
		private OpenGlVertexAttributeArray _vertexArray;
		private GraphicsDeviceStatus _status;
		private FrameStatistic _statistic;
		private OpenGlIndexBuffer _indexBuffer;
		private VertexBuffer[] _vertexBuffers;
		/// <summary>
		/// Program chosen through the Program property. ApplyDeviceState copies it into _curProgram
		/// whenever the two differ.
		/// </summary>
		private OpenGlShaderProgram _currentProgram;

		public GraphicsDeviceSpecific DeviceSpecific;

		/// <summary>
		/// Picks the GL state class by exact match of T against five abstract state types. Any
		/// other T yields null, and a description of the wrong type throws InvalidCastException at
		/// the cast.
		/// </summary>
		public T CreateState<T>(object description) where T : class
		{
			var type = typeof(T);

			if (type == typeof(BlendState))
				return new OpenGlBlendState(this, (BlendDescription)description) as T;

			if (type == typeof(RasterizerState))
				return new OpenGlRasterizerState(this, (RasterizerDescription)description) as T;

			if (type == typeof(StencilState))
				return new OpenGlStencilState(this, (StencilDescription)description) as T;

			if (type == typeof(SamplerState))
				return new OpenGlSamplerState(this, (SamplerDescription)description) as T;

			if (type == typeof(ProjectionState))
				return new OpenGlProjectionState((ProjectionDescription)description) as T;

			return null;
		}

		public ITargetView CurrentTargetView { get { return _curTargetView; } }
		public AbstractProgram Program
		{
			get
			{
				return _currentProgram;
			}
			set
			{
				// Null is rejected. A different program is made current in GL at once, but
				// _curProgram is left as is, so the next draw compares against it and may call
				// UseProgram once more.
				if (value == null)
					throw new ArgumentNullException();
				if (_currentProgram != value)
				{
					_currentProgram = (OpenGlShaderProgram)value;
					if (_currentProgram != null)
						GL.UseProgram(_currentProgram.Id);
				}
			}
		}

		protected OpenGlAbstractGraphicsDevice(IOpenGlGameView gameView, GraphicsDeviceCapabilities useCapabilities)
		{
			_useCapabilities = useCapabilities;
			_status = GraphicsDeviceStatus.Lost;
			GameView = gameView;
			_singleVertexBuffers = new OpenGlVertexBuffer[1];

			// Handlers are attached before Initialize so later context events reach the device.
			// The ready events raised during construction have no subscribers, because none can
			// exist yet.
			GameView.BeginFrame += _gameView_BeginFrame;

			GameView.ContextReady += OnContextReady;
			GameView.ContextLost += OnContextLost;
			GameView.SwappingBuffers += OnSwappingBuffers;
			// The default states are built before Initialize because Reset, called from it,
			// installs them as the current blend, stencil, rasterizer and sampler states.
			// ProjectionState starts as a parallel projection over the unit rectangle.
			ProjectionState = new OpenGlProjectionState(new ProjectionDescription { ParallelProjection = new RectangleF(0, 0, 1, 1) });
			_glBlendState = new OpenGlBlendState(this, BlendDescription.Disabled);
			_rasterizerContext = new RasterizerContext(new OpenGlRasterizerState(this, RasterizerDescription.ScissorDisableViewPortDisable), Rectangle.Empty, ViewPort.Empty);
			_glStencilState = new OpenGlStencilState(this, StencilDescription.Disabled);
			_glSamplerState = new OpenGlSamplerState(this, SamplerDescription.LinearClamp);
			Initialize();
		}

		/// <summary>
		/// At each frame start the cached program and render states are forgotten and the frame's
		/// target is bound, so the first draw sends all of them to GL again. Buffer binding caches
		/// are kept.
		/// </summary>
		void _gameView_BeginFrame(OpenGlAbstractTargetView targetView)
		{
			_curProgram = null;
			_curBlendState = null;
			_curStensilState = null;
			_curRasterContext = null;
			_curTargetView = targetView;
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, _curTargetView.FrameBufferId);
		}

		/// <summary>
		/// Adds the Bgra flag when any extension name matches one of four BGRA extensions, ignoring
		/// case. All other flags pass through unchanged.
		/// </summary>
		private GraphicsDeviceCapabilities ProcessCapabilities(GraphicsDeviceCapabilities capabilities)
		{
			foreach (string t in Extensions)
			{
				if (String.Compare(t, "GL_EXT_bgra", StringComparison.OrdinalIgnoreCase) == 0 ||
					String.Compare(t, "GL_EXT_read_format_bgra", StringComparison.OrdinalIgnoreCase) == 0 ||
					String.Compare(t, "GL_EXT_texture_format_BGRA8888", StringComparison.OrdinalIgnoreCase) == 0 ||
					String.Compare(t, "GL_APPLE_texture_format_BGRA8888", StringComparison.OrdinalIgnoreCase) == 0)
				{
					capabilities |= GraphicsDeviceCapabilities.Bgra;
				}
			}
			return capabilities;
		}

		/// <summary>
		/// Runs at construction and again on each ContextReady. It re-reads extensions, rebuilds
		/// the device info and the tables sized by MaxTextureUnit, and resets state. It then marks
		/// the device Normal before raising DeviceReady and GraphicsContextualReady.
		/// </summary>
		private void Initialize()
		{
			// Extensions must be filled before GetDeviceSpecific, because the subclass searches it
			// for extension names.
			Extensions = GL.GetString(StringName.Extensions).Split(new[] { ' ' });
			
			DeviceSpecific = GetDeviceSpecific(_useCapabilities);
			DeviceSpecific.Info.Capabilities = ProcessCapabilities(DeviceSpecific.Info.Capabilities);

			_statistic = new FrameStatistic();
			// One slot per texture unit: MaxTextureUnit 8 gives slots 0 to 7, and ApplyTextures2Gl
			// binds each of them on every draw.
			_textures = new Texture[DeviceSpecific.Info.MaxTextureUnit];
			_samplerStates = new SamplerState[DeviceSpecific.Info.MaxTextureUnit];

			_vertexArray = new OpenGlVertexAttributeArray(this, DeviceSpecific.VertexAttributeFactory);
			Reset();

			_status = GraphicsDeviceStatus.Normal;

			if (DeviceReady != null)
				DeviceReady();
			if (GraphicsContextualReady != null)
				GraphicsContextualReady();
		}

		protected abstract GraphicsDeviceSpecific GetDeviceSpecific(GraphicsDeviceCapabilities useCapabilities);

		private void OnContextReady()
		{
			Initialize();
		}

		private void OnSwappingBuffers()
		{

		}

		/// <summary>
		/// DeviceLost fires while Status still reads its previous value. GraphicsContextualLost
		/// fires after Status becomes Lost.
		/// </summary>
		private void OnContextLost()
		{
			if (DeviceLost != null)
				DeviceLost();
			_status = GraphicsDeviceStatus.Lost;
			if (GraphicsContextualLost != null)
				GraphicsContextualLost();
		}

		/// <summary>
		/// Binds only when the buffer object changes. Null binds 0, which detaches the element
		/// array buffer, as non-indexed draws require.
		/// </summary>
		public void BindIndexBuffer(OpenGlIndexBuffer indexBuffer)
		{
			if (_curIndexBuffer != indexBuffer)
			{
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, (indexBuffer != null) ? indexBuffer.IndexBufferId : 0);
				_curIndexBuffer = indexBuffer;
			}
		}

		/// <summary>
		/// Uses the same caching as BindIndexBuffer, for the array buffer. A buffer that is not an
		/// OpenGlVertexBuffer throws at the cast.
		/// </summary>
		public void BindVertexBuffer(VertexBuffer buffer)
		{
			if (buffer != _curVertexBuffer)
			{
				var glbuffer = (OpenGlVertexBuffer)buffer;
				GL.BindBuffer(BufferTarget.ArrayBuffer, (buffer != null) ? glbuffer.VertexBufferId : 0);
				_curVertexBuffer = glbuffer;
			}
		}

		public GraphicsDeviceStatus Status
		{
			get { return _status; }
		}

		public ProjectionState ProjectionState { get; set; }
		public BlendState BlendState { get; set; }
		public StencilState StencilState { get; set; }
		public RasterizerContext RasterizerContext { get; set; }
		public FrameStatistic FrameStatistic
		{
			get { return _statistic; }
		}
		public Texture[] Textures
		{
			get { return _textures; }
		}
		public SamplerState[] SamplerStates
		{
			get { return _samplerStates; }
		}

		/// <summary>
		/// Seven base formats are always reported as supported. Bgra8888 depends on the Bgra flag
		/// set by ProcessCapabilities, and any other format returns false.
		/// </summary>
		public bool CheckFormatSupport(SurfaceFormat format)
		{
			bool isSupported = false;
			switch (format)
			{
				case SurfaceFormat.Rgb888:
				case SurfaceFormat.Rgba8888:
				case SurfaceFormat.Rgb565:
				case SurfaceFormat.Rgba4444:
				case SurfaceFormat.Rgba5551:
				case SurfaceFormat.Luminance:
				case SurfaceFormat.Alpha:
					isSupported = true;
					break;
				case SurfaceFormat.Bgra8888:
					isSupported = (DeviceSpecific.Info.Capabilities & GraphicsDeviceCapabilities.Bgra) != GraphicsDeviceCapabilities.None;
					break;
			}
			return isSupported;
		}

		public GraphicsDeviceInfo Info
		{
			get { return DeviceSpecific.Info; }
		}

		/// <summary>
		/// Wraps the raw pixel pointer in a MipmapArray built by MipmapArray.Make and forwards to
		/// the overload below.
		/// </summary>
		public T CreateTexture<T>(SurfaceFormat format, int width, int height, bool premultiplied, IntPtr data) where T : Texture
		{
			return CreateTexture<T>(format, MipmapArray.Make(format, width, height, data), premultiplied);
		}

		public T CreateRenderTarget<T>(int width, int height, bool premultiplied) where T : Texture
		{
			return CreateRenderTarget<T>(SurfaceFormat.Rgba8888, width, height, premultiplied);
		}

		/// <summary>
		/// Only Texture2D is handled; any other T throws NotImplementedException.
		/// </summary>
		public T CreateTexture<T>(SurfaceFormat format, MipmapArray mipmapArray, bool premultipliedAlpha) where T : Texture
		{
			if (typeof(T) == typeof(Texture2D))
				return new OpenGlTexture2D(this, format, mipmapArray, premultipliedAlpha) as T;
			throw new NotImplementedException();
		}

		public T CreateRenderTarget<T>(SurfaceFormat format, int width, int height, bool premultiplied) where T : Texture
		{
			// Only RenderTarget2D is handled, and IntPtr.Zero is passed as the pixel pointer.
			if (typeof(T) == typeof(RenderTarget2D))
				return new OpenGlRenderTarget2D(this, format, MipmapArray.Make(format, width, height, IntPtr.Zero), premultiplied) as T;
			throw new NotImplementedException();
		}

		public IndexBuffer CreateIndexBuffer(IndexSize size, int indexCount, BufferUsage usage)
		{
			return new OpenGlIndexBuffer(this, size, indexCount, usage);
		}

		public VertexBuffer CreateVertexBuffer(int stride, int vertexCount, BufferUsage usage)
		{
			return new OpenGlVertexBuffer(this, stride, vertexCount, usage);
		}

		public InputLayout CreateInputLayout(LayoutDescription description, AbstractProgram program)
		{
			return new OpenGlInputLayout(this, description, program);
		}

		/// <summary>
		/// Null selects the game view's framebuffer. Only the raster cache is cleared, because
		/// scissor and viewport conversion depend on the target's height and orientation.
		/// </summary>
		public void SetRenderTarget(RenderTarget2D renderTarget)
		{
			if (renderTarget != null)
				_curTargetView = ((OpenGlRenderTarget2D)renderTarget).RenderTargetView;
			else
				_curTargetView = GameView.FrameBufferView;

			GL.BindFramebuffer(FramebufferTarget.Framebuffer, _curTargetView.FrameBufferId);

			_curRasterContext = null;
		}

		/// <summary>
		/// Returns every per-draw setting to the defaults built in the constructor and clears the
		/// binding caches. _curTargetView goes back to the game view's framebuffer view without a
		/// BindFramebuffer call.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < Info.MaxTextureUnit; i++)
			{
				_textures[i] = null;
				_samplerStates[i] = _glSamplerState;
			}
			_vertexArray.DisableAll();
			_curVertexBuffer = null;
			_curProgram = null;
			BlendState = _glBlendState;
			_curBlendState = null;
			StencilState = _glStencilState;
			_curStensilState = null;
			RasterizerContext = _rasterizerContext;
			_curRasterContext = null;
			_curIndexBuffer = null;
			_curTargetView = GameView.FrameBufferView;
		}

		/// <summary>
		/// The buffer is only stored here; the indexed draw methods bind it to GL.
		/// </summary>
		public IndexBuffer Indices
		{
			get { return _indexBuffer; }
			set { _indexBuffer = (OpenGlIndexBuffer)value; }
		}

		/// <summary>
		/// Activates the unit the texture was last applied on and saves that unit's 2D binding. It
		/// binds the texture only if another one is bound, generates mips, then restores the saved
		/// binding so the texture cache stays accurate.
		/// </summary>
		public void GenerateMips(Texture texture)
		{
			var glTexture = (OpenGlTexture2D)texture;

			GL.ActiveTexture(TextureUnit.Texture0 + glTexture.LastUnitUsed);

			int saveTex;
			GL.GetInteger(GetPName.TextureBinding2D, out saveTex);
			if(saveTex != glTexture.TextureId)
				GL.BindTexture(TextureTarget.Texture2D, glTexture.TextureId);

			GL.GenerateMipmap(TextureTarget.Texture2D);

			if(saveTex != glTexture.TextureId)
				GL.BindTexture(TextureTarget.Texture2D, saveTex);
		}

		public void Clear(Color color)
		{
			Clear(ClearPlane.Color, color, 0, 0);
		}

		/// <summary>
		/// Rasterizer state is applied first so the current scissor and viewport are in effect
		/// during the clear. Color bytes map to 0..1, e.g. R=128 gives 128/255 ≈ 0.502. Depth and
		/// stencil clear values are always set, but only the flagged planes are cleared.
		/// </summary>
		public void Clear(ClearPlane plane, Color color, float depth, int stencil)
		{
			ApplyRasterizeState2Gl();
			GL.ClearColor(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, color.A / 255.0f);
			GL.ClearDepth(depth);
			GL.ClearStencil(stencil);

			// The mask starts empty, so ClearPlane.None sends 0 to GL.Clear and nothing is
			// cleared.
			var mask = (ClearBufferMask)0;
			if((plane & ClearPlane.Color) != ClearPlane.None)
				mask |= ClearBufferMask.ColorBufferBit;
			if((plane & ClearPlane.Depth) != ClearPlane.None)
				mask |= ClearBufferMask.DepthBufferBit;
			if((plane & ClearPlane.Stencil) != ClearPlane.None)
				mask |= ClearBufferMask.StencilBufferBit;

			GL.Clear(mask);
		}

		/// <summary>
		/// Reuses a one-element array owned by the device, so repeated single-buffer calls allocate
		/// nothing. Any array set earlier through SetVertexBuffers is dropped.
		/// </summary>
		public void SetVertexBuffer(VertexBuffer buffer)
		{
			_singleVertexBuffers[0] = (OpenGlVertexBuffer)buffer;
			_vertexBuffers = _singleVertexBuffers;
		}

		/// <summary>
		/// Keeps the caller's array itself, so later edits to that array change what the next draw
		/// binds.
		/// </summary>
		public void SetVertexBuffers(params VertexBuffer[] buffer)
		{
			_vertexBuffers = buffer;
		}

		/// <summary>
		/// Every draw follows the same order: apply program and render state, set the element
		/// buffer, fetch the program's input layout for description, and bind vertex attributes
		/// from the current vertex buffers. Only then is the GL call issued. Here the element
		/// buffer is unbound and primitiveCount goes to DrawArrays unchanged.
		/// </summary>
		public void DrawPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startVertex, int primitiveCount)
		{
			OpenGlShaderProgram glProgram = ApplyDeviceState();
			BindIndexBuffer(null);
			var layout = (OpenGlInputLayout)glProgram.GetInputLayout(description);
			_vertexArray.Bind(layout, _vertexBuffers);
			GL.DrawArrays(OpenGlHelper.PrimitiveType2Gl(primitiveType), startVertex, primitiveCount);
		}

		public void DrawIndexedPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startIndex, int primitiveCount)
		{
			OpenGlShaderProgram glProgram = ApplyDeviceState();
			IndexSize indexSize = _indexBuffer.IndexSize;
			// GL reads this pointer as a byte offset into the bound element buffer, computed as
			// startIndex times IndexSize's integer value. For example, a value of 2 with
			// startIndex 6 gives 12.
			var offset = new IntPtr(startIndex * (int)indexSize);
			BindIndexBuffer(_indexBuffer);
			var layout = (OpenGlInputLayout)glProgram.GetInputLayout(description);
			_vertexArray.Bind(layout, _vertexBuffers);
			GL.DrawElements(OpenGlHelper.PrimitiveType2Gl(primitiveType), primitiveCount, _indexBuffer.ElementsType, offset);
		}

		/// <summary>
		/// Works like DrawIndexedPrimitives but draws through DeviceSpecific.InstancedArrays, which
		/// GetDeviceSpecific sets only when instancing was granted.
		/// </summary>
		public void DrawIndexedInstancedPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startIndex, int primitiveCountPerInstance, int instanceCount)
		{
			OpenGlShaderProgram glProgram = ApplyDeviceState();
			IndexSize indexSize = _indexBuffer.IndexSize;
			var offset = new IntPtr(startIndex * (int)indexSize);
			BindIndexBuffer(_indexBuffer);
			var layout = (OpenGlInputLayout)glProgram.GetInputLayout(description);
			_vertexArray.Bind(layout, _vertexBuffers);
			DeviceSpecific.InstancedArrays.DrawElementsInstanced((int)OpenGlHelper.PrimitiveType2Gl(primitiveType), primitiveCountPerInstance,
				(int)_indexBuffer.ElementsType, offset, instanceCount);
		}

		/// <summary>
		/// Disposes the four default states created in the constructor. Objects returned by the
		/// Create methods are not touched here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_glBlendState.Dispose();
				_rasterizerContext.State.Dispose();
				_glStencilState.Dispose();
				_glSamplerState.Dispose();
			}
		}

		/// <summary>
		/// Makes the selected program current if it changed and reloads the projection on every
		/// draw with the target's vertical scale. It then applies rasterizer, blend, stencil and
		/// texture state; the first three skip work when unchanged, while textures are sent every
		/// time.
		/// </summary>
		private OpenGlShaderProgram ApplyDeviceState()
		{
			if (_curProgram != _currentProgram)
			{
				_curProgram = _currentProgram;
				GL.UseProgram(_curProgram.Id);
			}

			_curProgram.ApplyProjection((OpenGlProjectionState)ProjectionState, _curTargetView.VerticalScale);

			ApplyRasterizeState2Gl();
			ApplyBlendState2Gl();
			ApplyStencilState2Gl();
			ApplyTextures2Gl();

			return _curProgram;
		}

		/// <summary>
		/// Whenever the state object changes, sends the enable flag, write mask, function with its
		/// reference and mask, and all three stencil operations together.
		/// </summary>
		private void ApplyStencilState2Gl()
		{
			if (_curStensilState != StencilState)
			{
				_curStensilState = (OpenGlStencilState)StencilState;
				if (_curStensilState.Enable)
					GL.Enable(EnableCap.StencilTest);
				else
					GL.Disable(EnableCap.StencilTest);
				GL.StencilMask(_curStensilState.WriteMask);
				GL.StencilFunc(_curStensilState.StencilFunction, _curStensilState.ReferenceValue, _curStensilState.Mask);
				GL.StencilOp(_curStensilState.FailStencilOperation, _curStensilState.ZFailStencilOperation, _curStensilState.ZPassStencilOperation);
			}
		}

		/// <summary>
		/// The blend equation goes through DeviceSpecific.BlendEquation, whose implementation
		/// GetDeviceSpecific picks per context version and extension. Factors and the color write
		/// mask use core calls.
		/// </summary>
		private void ApplyBlendState2Gl()
		{
			if (_curBlendState != BlendState)
			{
				_curBlendState = (OpenGlBlendState)BlendState;
				if (_curBlendState.Enable)
					GL.Enable(EnableCap.Blend);
				else
					GL.Disable(EnableCap.Blend);
				DeviceSpecific.BlendEquation.BlendEquation((int)_curBlendState.EquationMode, (int)_curBlendState.EquationAlphaMode);
				GL.BlendFuncSeparate(_curBlendState.BlendFactorSrc, _curBlendState.BlendFactorDest,
					_curBlendState.BlendAlphaFactorSrc, _curBlendState.BlendAlphaFactorDest);
				GL.ColorMask(_curBlendState.WriteMaskR, _curBlendState.WriteMaskG, _curBlendState.WriteMaskB,
								_curBlendState.WriteMaskA);
			}
		}

		/// <summary>
		/// The current target view converts scissor and viewport, and flips Y for the window
		/// framebuffer. With the viewport disabled it covers the whole target, e.g. 0,0,800,600 for
		/// an 800×600 target.
		/// </summary>
		private void ApplyRasterizeState2Gl()
		{
			if (_curRasterContext != RasterizerContext)
			{
				_curRasterContext = RasterizerContext;
				var state = (OpenGlRasterizerState)_curRasterContext.State;
				if (state.ScissorEnable)
				{
					GL.Enable(EnableCap.ScissorTest);
					Rectangle csRect = _curTargetView.ConvertScissor(_curRasterContext.Scissor);
					GL.Scissor(csRect.X, csRect.Y, csRect.Width, csRect.Height);
				}
				else
					GL.Disable(EnableCap.ScissorTest);

				if (state.ViewPortEnable)
				{
					Rectangle vpRect = _curTargetView.ConvertViewPort(_curRasterContext.ViewPort);
					GL.Viewport(vpRect.Left, vpRect.Top, vpRect.Width, vpRect.Height);
				}
				else
				{
					GL.Viewport(0, 0, _curTargetView.Width, _curTargetView.Height);
				}
			}
		}

		/// <summary>
		/// Walks every texture unit. An empty slot binds 0; a filled slot binds its texture and
		/// applies that slot's sampler through ApplyTexParam, which also receives the unit index.
		/// </summary>
		private void ApplyTextures2Gl()
		{
			for (int i = 0; i < _textures.Length; i++)
			{
				GL.ActiveTexture(TextureUnit.Texture0 + i);
				Texture texture = _textures[i];
				if (texture != null)
				{
					var tex2d = (OpenGlTexture2D)texture;
					GL.BindTexture(TextureTarget.Texture2D, tex2d.TextureId);
					tex2d.ApplyTexParam(i, _samplerStates[i] as OpenGlSamplerState);
				}
				else
				{
					GL.BindTexture(TextureTarget.Texture2D, 0);
				}
			}
		}
	}
}
