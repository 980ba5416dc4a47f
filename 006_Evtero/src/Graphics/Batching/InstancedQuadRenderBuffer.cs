/*
 * Collects per-instance quad records in staging memory and draws them as one instanced call over a
 * shared four-vertex quad. BeginRender records the states, clears the texture and opens a fresh
 * chunk from the writer. Callers then call PrepareBuffer with the texture and quad count, call
 * AllocBuffer, and write the records at the returned pointer. A texture change or a full chunk
 * draws whatever is pending, and EndRender does the same.
 */
using System;
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Batching
{
    public class InstancedQuadRenderBuffer : Disposable, IQuadRenderBuffer
    {
        readonly RenderSupport _renderSupport;

        readonly LayoutDescription _description;
        readonly SmartCopyBufferWriter _bufferWriter;
        readonly BufferAllocator _bufferAllocator;
        readonly IGraphicsDevice _device;
        readonly VertexBuffer[] _currentVertexBuffers;

        ProjectionState _projectionState;
        BlendState _blendState;
        SamplerState _samplerState;
        RasterizerContext _rasterizerContext;
        StencilState _stencilState;
        Effect _effect;
        Texture _texture;

        public InstancedQuadRenderBuffer(
            RenderSupport renderSupport,
            LayoutDescription description,
            SmartCopyBufferWriter bufferWriter)
        {
            _renderSupport = renderSupport;
            _description = description;
            _bufferWriter = bufferWriter;
            _device = renderSupport.GraphicsDevice;
            // Slot 0 always holds the static quad vertices. Slot 1 gets the instance buffer chosen
            // at each draw.
            _currentVertexBuffers = new VertexBuffer[2];
            _currentVertexBuffers[0] = _renderSupport.QuadVertices.VertexBuffer;
            // With alignment 1, the chunk start is used without rounding.
            _bufferAllocator = new BufferAllocator(1);
        }

        public RenderSupport RenderSupport
        {
            get { return _renderSupport; }
        }

        public void BeginRender(BlendState blendState,
                         SamplerState samplerState,
                         RasterizerContext rasterizerContext,
                         StencilState stencilState,
                         ProjectionState projectionState,
                         Effect effect)
        {
            // Null states fall back to RenderSupport defaults. A null effect is kept, and at draw
            // time a default program is picked instead.
            _projectionState = projectionState ?? _renderSupport.DefaultProjectionState;
            _blendState = blendState ?? _renderSupport.DefaultBlendState;
            _samplerState = samplerState ?? _renderSupport.DefaultSamplerState;
            _rasterizerContext = rasterizerContext ?? _renderSupport.DefaultRasterizerContext;
            _stencilState = stencilState ?? _renderSupport.DefaultStencilState;

            _effect = effect;
            _texture = null;
            // Each BeginRender restarts the chunk, which resets the allocator's count.
            _bufferAllocator.SetBufferChunk(_bufferWriter.ContinueWrite());
        }

        public void EndRender()
        {
            int allocated = _bufferAllocator.AllocatedElements;
            if (allocated > 0)
            {
                // EndWrite uploads the records and returns the GPU buffer to draw from. The
                // allocator is not reset here; the next BeginRender resets it.
                var buffer = (VertexBuffer)_bufferWriter.EndWrite(allocated);
                DoRender(buffer, allocated);
            }
        }

        void DoRender(VertexBuffer buffer, int elementsCount)
        {
            _device.ProjectionState = _projectionState;
            _device.BlendState = _blendState;
            _device.RasterizerContext = _rasterizerContext;
            _device.StencilState = _stencilState;

            _device.SamplerStates[0] = _samplerState;
            _device.Textures[0] = _texture;

            if (_effect != null)
                _effect.Begin(CommonDefines.QuadInstancing);
            else
            {
                // Without an effect, the default program index is the texture's define flags with
                // the lowest bit set.
                _device.Program = _renderSupport.DefaultPrograms[(int)AbstractProgram.GetTextureDefines(_texture) | 1];
            }

            _device.Indices = _renderSupport.QuadIndices.IndexBuffer;
            _currentVertexBuffers[1] = buffer;
            _device.SetVertexBuffers(_currentVertexBuffers);
            // Six indices describe one quad's two triangles, and the quad is repeated
            // elementsCount times, once per instance record.
            _device.DrawIndexedInstancedPrimitives(PrimitiveType.TriangleList, _description, 0, 6, elementsCount);

            if (_effect != null)
                _effect.End();
        }

        public void PrepareBuffer(Texture2D texture, int quadCount)
        {
            // The whole batch shares texture slot 0, so pending quads must be drawn before the
            // texture changes. For example, with 10 quads allocated for texture T,
            // PrepareBuffer(U, 1) draws those 10 with T, reopens the chunk and records U.
            if (_texture != texture || !_bufferAllocator.CheckCapacity(quadCount))
            {
                int allocated = _bufferAllocator.AllocatedElements;
                if (allocated > 0)
                {
                    var buffer = (VertexBuffer)_bufferWriter.EndWrite(allocated);
                    DoRender(buffer, allocated);
                    _bufferAllocator.SetBufferChunk(_bufferWriter.ContinueWrite());
                }
                _texture = texture;
            }
        }

        /// <summary>
        /// This does not check capacity, so PrepareBuffer with the same count must be called first.
        /// </summary>
        public IntPtr AllocBuffer(int quadCount)
        {
            return _bufferAllocator.Alloc(quadCount);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _bufferWriter.Dispose();
        }
    }
}
