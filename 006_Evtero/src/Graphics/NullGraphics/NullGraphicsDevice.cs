/*
 * Graphics device that accepts every IGraphicsDevice call without drawing anything: draw, clear,
 * buffer binding and render-target calls return at once, while the factory methods build Null*
 * resources. The constructor subscribes to the game view's DisplayModeChange and EndFrame events.
 * Initialize then fills a fixed GraphicsDeviceInfo, sizes the texture and sampler slot arrays from
 * its MaxTextureUnit, empties the texture slots and moves Status from Lost to Normal. Each later
 * display mode change empties the texture slots again. CreateState, CreateTexture and
 * CreateRenderTarget choose a class by exact comparison with typeof(T), so any other T gets null
 * or an exception.
 */
using System;
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using Evtero.Graphics.VertexLayout;
using Evtero.Platform;

namespace Evtero.Graphics.NullGraphics
{
    internal sealed class NullGraphicsDevice : IGraphicsDevice
    {
        #region Properties

        private readonly INullGameView _gameView;
        /// <summary>
        /// One slot per texture unit, sized in Initialize and emptied by Reset; Textures returns
        /// this array itself, so writes through it change the device's slots.
        /// </summary>
        private Texture[] _textures;
        /// <summary>
        /// Same length as _textures, but Reset leaves these entries alone.
        /// </summary>
        private SamplerState[] _samplerState;
        private GraphicsDeviceStatus _status;
        private GraphicsDeviceInfo _info;
        private FrameStatistic _statistic;

        private NullIndexBuffer _indexBuffer;

        /// <summary>
        /// Casts description to the description type paired with T, so a mismatched description
        /// throws InvalidCastException; a T not listed, including a subclass of a listed type,
        /// yields null. Example: CreateState&lt;BlendState&gt;(blendDescription) returns a
        /// NullBlendState, while CreateState&lt;NullBlendState&gt;(blendDescription) returns null.
        /// </summary>
        public T CreateState<T>(object description) where T : class
        {
            var t = typeof(T);
            
            if (t == typeof(BlendState))
            {
                return new NullBlendState(this, (BlendDescription) description) as T;
            }
            if (t == typeof(RasterizerState))
            {
                return new NullRasterizerState(this, (RasterizerDescription) description) as T;
            }
            if (t == typeof(StencilState))
            {
                return new NullStencilState(this, (StencilDescription) description) as T;
            }
            if (t == typeof(SamplerState))
            {
                return new NullSamplerState(this, (SamplerDescription) description) as T;
            }
            if (t == typeof(ProjectionState))
            {
                return new NullProjectionState((ProjectionDescription)description) as T;
            }
            return null;
        }
        #endregion

        #region Constructors

        public NullGraphicsDevice(INullGameView gameView)
        {
            _status = GraphicsDeviceStatus.Lost;

            _gameView = gameView;
            _gameView.DisplayModeChange += OnDisplayModeChange;
            _gameView.EndFrame += OnEndFrame;

            Initialize();
        }

        private void Initialize()
        {
            // Info must be set first: both slot arrays take their length from it, and Reset loops
            // to Info.MaxTextureUnit over _textures.
            _info = GetInfo();
            _statistic = new FrameStatistic();

            _textures = new Texture[_info.MaxTextureUnit];
            _samplerState = new SamplerState[_info.MaxTextureUnit];

            Reset();

            _status = GraphicsDeviceStatus.Normal;

            // Handlers are invoked only when attached, so an event with no subscribers raises no
            // NullReferenceException.
            if (DeviceReady != null)
            {
                DeviceReady();
            }
            if (GraphicsContextualReady != null)
            {
                GraphicsContextualReady();
            }
        }
        #endregion

        #region Methods

        private void OnEndFrame()
        {
        }

        /// <summary>
        /// Only the texture slots are emptied; sampler states, program and other bound state stay
        /// as they were.
        /// </summary>
        private void OnDisplayModeChange(DisplayMode mode)
        {
            Reset();
        }
        #endregion

        #region Properties

        public event Action DeviceReady;
        public event Action DeviceLost;
        public event Action GraphicsContextualReady;
        public event Action GraphicsContextualLost;

        public GraphicsDeviceStatus Status { get { return _status; } }
        public ITargetView CurrentTargetView { get; set; }
        public AbstractProgram Program { get; set; }
        public ProjectionState ProjectionState { get; set; }
        public BlendState BlendState { get; set; }
        public StencilState StencilState { get; set; }
        public RasterizerContext RasterizerContext { get; set; }
        public FrameStatistic FrameStatistic { get { return _statistic; } }
        public Texture[] Textures { get { return _textures; } }
        public SamplerState[] SamplerStates { get { return _samplerState; } }
        #endregion

        #region IGraphicsDevice impl

        public bool CheckFormatSupport(SurfaceFormat format)
        {
            return true;
        }

        public GraphicsDeviceInfo Info { get { return _info; } }

        public T CreateTexture<T>(SurfaceFormat format, int width, int height, bool premultipliedAlpha, IntPtr data) where T : Texture
        {
            return CreateTexture<T>(format, MipmapArray.Make(format, width, height, data), premultipliedAlpha);
        }

        /// <summary>
        /// Only T equal to Texture2D is built; every other T throws NotSupportedException.
        /// </summary>
        public T CreateTexture<T>(SurfaceFormat format, MipmapArray mipmapArray, bool premultipliedAlpha) where T : Texture
        {
            var type = typeof(T);
            if (type == typeof(Texture2D))
            {
                return new NullTexture2D(this, format, mipmapArray, premultipliedAlpha) as T;
            }

            // nothing
            throw new NotSupportedException();
        }

        public T CreateRenderTarget<T>(int width, int height, bool premultiplied) where T : Texture
        {
            return CreateRenderTarget<T>(SurfaceFormat.Rgba8888, width, height, premultiplied);
        }

        /// <summary>
        /// Built only for T equal to RenderTarget2D, with IntPtr.Zero as pixel data and false as
        /// premultipliedAlpha regardless of the premultiplied argument; other T throw
        /// NotSupportedException.
        /// </summary>
        public T CreateRenderTarget<T>(SurfaceFormat format, int width, int height, bool premultiplied) where T : Texture
        {
            var type = typeof(T);
            if (type == typeof(RenderTarget2D))
            {
                return new NullRenderTarget2D(this, format, MipmapArray.Make(format, width, height, IntPtr.Zero), false) as T;
            }

            // nothing
            throw new NotSupportedException();
        }

        public IndexBuffer CreateIndexBuffer(IndexSize size, int indexCount, BufferUsage usage)
        {
            return new NullIndexBuffer(this, size, indexCount, usage);
        }

        public VertexBuffer CreateVertexBuffer(int stride, int vertexCount, BufferUsage usage)
        {
            return new NullVertexBuffer(this, stride, vertexCount, usage);
        }

        public InputLayout CreateInputLayout(LayoutDescription description, AbstractProgram program)
        {
            throw new NotSupportedException();
        }

        public void SetRenderTarget(RenderTarget2D renderTarget)
        {
        }

        /// <summary>
        /// Empties slots 0 to MaxTextureUnit - 1, which is 0 to 7 with the info from GetInfo.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < Info.MaxTextureUnit; i++)
            {
                _textures[i] = null;
            }
        }

        /// <summary>
        /// The setter casts to NullIndexBuffer, so any other IndexBuffer subclass throws
        /// InvalidCastException, while null is stored as is.
        /// </summary>
        public IndexBuffer Indices
        {
            get { return _indexBuffer; }
            set { _indexBuffer = (NullIndexBuffer)value; }
        }

        public void SetVertexBuffers(params VertexBuffer[] buffer)
        {
        }

        public void GenerateMips(Texture texture)
        {
        }

        /// <summary>
        /// Asks for the colour plane only, with depth 0 and stencil 0; the full overload does
        /// nothing with them.
        /// </summary>
        public void Clear(Color color)
        {
            Clear(ClearPlane.Color, color, 0, 0);
        }

        public void Clear(ClearPlane plane, Color color, float depth, int stencil)
        {
        }

        public void SetVertexBuffer(VertexBuffer buffer)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startVertex,
            int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, LayoutDescription descriptionint, int startIndex,
            int primitiveCount)
        {
        }

        public void DrawIndexedInstancedPrimitives(PrimitiveType primitiveType, LayoutDescription description,
            int startIndex, int primitiveCountPerInstance, int instanceCount)
        {
        }

        public void Dispose()
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Fixed values: 8 texture units, 2048 maximum texture size and RenderingApi.Null;
        /// MaxTextureUnit sets both slot array lengths.
        /// </summary>
        private static GraphicsDeviceInfo GetInfo()
        {
            return new GraphicsDeviceInfo
            {
                MaxTextureUnit = 8,
                MaxTextureSize = 2048,
                RenderingApi = RenderingApi.Null
            };
        }
        #endregion
    }
}
