/*
 * Works like the primitive buffer but with a single vertex writer. Each quad takes four elements
 * and is drawn as a triangle list through the shared QuadIndices index buffer. BeginRender
 * captures states and resumes the writer's chunk. PrepareBuffer flushes on a texture change or
 * when the chunk is full, AllocBuffer hands out space, and EndRender flushes the rest.
 */
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Batching
{
	public class QuadRenderBuffer : Disposable, IQuadRenderBuffer
	{
		readonly RenderSupport _renderSupport;
		readonly LayoutDescription _vertexDescription;
		readonly IGraphicsDevice _device;
		readonly IBufferWriter _bufferWriter;
		readonly BufferAllocator _bufferAllocator;

		ProjectionState	_projectionState;
		BlendState _blendState;
		SamplerState _samplerState;
		RasterizerContext _rasterizerContext;
		StencilState _stencilState;
		Effect _effect;
		Texture _texture;

		public QuadRenderBuffer(RenderSupport renderSupport, LayoutDescription description, IBufferWriter bufferWriter)
		{
			_renderSupport = renderSupport;
			_vertexDescription = description;
			_device = renderSupport.GraphicsDevice;
			_bufferWriter = bufferWriter;
			// Created with 4, matching the four elements reserved for each quad.
			_bufferAllocator = new BufferAllocator(4);
		}

		public RenderSupport RenderSupport
		{
			get { return _renderSupport; }
		}

		public void BeginRender(BlendState blendState, SamplerState samplerState, RasterizerContext rasterizerContext, StencilState stencilState, ProjectionState projectionState, Effect effect)
		{
			_projectionState = projectionState ?? _renderSupport.DefaultProjectionState;
			_blendState = blendState ?? _renderSupport.DefaultBlendState;
			_samplerState = samplerState ?? _renderSupport.DefaultSamplerState;
            _rasterizerContext = rasterizerContext ?? _renderSupport.DefaultRasterizerContext;
			_stencilState = stencilState ?? _renderSupport.DefaultStencilState;
			_effect = effect;

			_texture = null;

			// Resumes the writer's current chunk rather than starting a new one.
			_bufferAllocator.SetBufferChunk(_bufferWriter.ContinueWrite());
		}

		public void EndRender()
		{
			var elements = _bufferAllocator.AllocatedElements;
			
			if (elements > 0)
			{
				var buffer = (VertexBuffer)_bufferWriter.EndWrite(elements);

				DoRender(buffer, _bufferAllocator.StartElement, elements);
			}
		}

		void DoRender(VertexBuffer buffer, int startElement, int elementsCount)
		{
			_device.ProjectionState = _projectionState;
			_device.BlendState = _blendState;
			_device.RasterizerContext = _rasterizerContext;
			_device.StencilState = _stencilState;

			_device.SamplerStates[0] = _samplerState;
			_device.Textures[0] = _texture;

			if (_effect != null)
			{
				_effect.Begin();
			}
			else
			{
				_device.Program = _renderSupport.DefaultPrograms[(int)AbstractProgram.GetTextureDefines(_texture)]; //Dirty hack! 
			}

			// The index buffer is shared from RenderSupport, so no per-quad indices are written
			// here.
			_device.Indices = _renderSupport.QuadIndices.IndexBuffer;
			
			_device.SetVertexBuffer(buffer);
			// Converts element counts to index counts, with four elements and six indices per
			// quad: startElement 40 and 12 elements give start index 60 and 18 indices, which is
			// three quads.
			_device.DrawIndexedPrimitives(PrimitiveType.TriangleList, _vertexDescription, (startElement >> 2) * 6, (elementsCount >> 2) * 6);
			
			if (_effect != null)
			{
				_effect.End();
			}
		}

		public void PrepareBuffer(Texture2D texture, int quadCount)
		{
			// Capacity is checked in elements: 10 quads need 40.
			if (!_bufferAllocator.CheckCapacity(quadCount << 2))
			{
				var count = _bufferAllocator.AllocatedElements;

				var buffer = (VertexBuffer)_bufferWriter.EndWrite(count);

				if (count > 0)
				{
					DoRender(buffer, _bufferAllocator.StartElement, count);
				}

				// A full chunk is replaced with a new one from BeginWrite.
				_bufferAllocator.SetBufferChunk(_bufferWriter.BeginWrite());
			}
			else if (_texture != texture)
			{
				var count = _bufferAllocator.AllocatedElements;

				if (count > 0)
				{
					var buffer = (VertexBuffer)_bufferWriter.EndWrite(count);

					DoRender(buffer, _bufferAllocator.StartElement, count);

					_bufferAllocator.SetBufferChunk(_bufferWriter.ContinueWrite());
				}
			}

			// Recorded after any flush, so the flushed quads are drawn with the previous texture.
			_texture = texture;
		}

		public nint AllocBuffer(int quadCount)
		{
			// Returns the raw address of quadCount × 4 elements, which callers cast to their
			// record type.
			return _bufferAllocator.Alloc(quadCount << 2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_bufferWriter.Dispose();
			}
		}
	}
}
