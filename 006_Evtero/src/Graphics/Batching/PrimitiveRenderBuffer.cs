/*
 * Collects indexed geometry through two buffer writers, one for indices and one for vertices. It
 * draws the pending geometry when the texture or primitive type changes, when a chunk runs out of
 * space, or when rendering ends. BeginRender captures the device states, falling back to the
 * RenderSupport defaults, and resumes the writers' current chunks. PrepareBuffer runs before each
 * piece of geometry to flush when needed, AllocBuffer hands out raw memory, and EndRender flushes
 * what is left. Each flush applies the captured states, begins the effect or picks a default
 * program by texture, and draws from the index allocator's StartElement.
 */
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Batching
{
	public class PrimitiveRenderBuffer : Disposable, IPrimitiveRenderBuffer
	{
		readonly RenderSupport _renderSupport;
		readonly LayoutDescription _vertexDescription;
		readonly IGraphicsDevice _device;
		readonly IBufferWriter _indicesWriter;
		readonly IBufferWriter _verticesWriter;
		readonly BufferAllocator _indicesAllocator;
		readonly BufferAllocator _verticesAllocator;

		/// <summary>
		/// Captured once per BeginRender and reapplied on every flush.
		/// </summary>
		ProjectionState _projectionState;
		BlendState _blendState;
		SamplerState _samplerState;
		RasterizerContext _rasterizerContext;
		StencilState _stencilState;
		Effect _effect;
		Texture _texture;
		PrimitiveType _primitiveType;

		public PrimitiveRenderBuffer(RenderSupport renderSupport, LayoutDescription description, IBufferWriter indicesWriter, IBufferWriter verticesWriter)
		{
			_renderSupport = renderSupport;
			_device = renderSupport.GraphicsDevice;
			_vertexDescription = description;
			_indicesWriter = indicesWriter;
			_verticesWriter = verticesWriter;
			_indicesAllocator = new BufferAllocator(1);
			_verticesAllocator = new BufferAllocator(1);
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
			// The effect has no default; when it is null, DoRender picks a default program that
			// matches the texture.
			_effect = effect;

			// Cleared so that the first PrepareBuffer of the pass records the real texture and
			// primitive type.
			_texture = null;
			_primitiveType = PrimitiveType.Undefined;

			// ContinueWrite resumes the writers' current chunks instead of starting new ones.
			_indicesAllocator.SetBufferChunk(_indicesWriter.ContinueWrite());
			_verticesAllocator.SetBufferChunk(_verticesWriter.ContinueWrite());
		}

		public void EndRender()
		{
			// The index count alone decides whether a draw happens; with no indices, the writers
			// are not ended.
			var count = _indicesAllocator.AllocatedElements;

			if (count > 0)
			{
				var indexBuffer = (IndexBuffer)_indicesWriter.EndWrite(count);
				var vertexBuffer = (VertexBuffer)_verticesWriter.EndWrite(_verticesAllocator.AllocatedElements);

				DoRender(indexBuffer, vertexBuffer, _indicesAllocator.StartElement, count);	
			}
		}

		void DoRender(IndexBuffer indexBuffer, VertexBuffer vertexBuffer, int startIndex, int indiciesCount)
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
				// The program slot is chosen from the defines reported for the current texture.
				_device.Program = _renderSupport.DefaultPrograms[(int)AbstractProgram.GetTextureDefines(_texture)]; //Dirty hack! 
			}

			_device.Indices = indexBuffer;

			_device.SetVertexBuffer(vertexBuffer);

			// Uses the primitive type recorded by the last PrepareBuffer and draws indiciesCount
			// indices from startIndex.
			_device.DrawIndexedPrimitives(_primitiveType, _vertexDescription, startIndex, indiciesCount);

			if (_effect != null)
			{
				_effect.End();
			}
		}
		public void PrepareBuffer(PrimitiveType primitiveType, Texture2D texture, int indicesCount, int verticesCount)
		{
			// If either allocator lacks room, pending geometry is drawn and both writers start
			// fresh chunks with BeginWrite. The writers are ended here even when nothing is
			// pending.
			if (!_verticesAllocator.CheckCapacity(verticesCount) ||
				!_indicesAllocator.CheckCapacity(indicesCount))
			{
				var count = _indicesAllocator.AllocatedElements;

				var indexBuffer = (IndexBuffer)_indicesWriter.EndWrite(count);
				var vertexBuffer = (VertexBuffer)_verticesWriter.EndWrite(_verticesAllocator.AllocatedElements);

				if (count > 0)
				{
					DoRender(indexBuffer, vertexBuffer, _indicesAllocator.StartElement, count);
				}

				_indicesAllocator.SetBufferChunk(_indicesWriter.BeginWrite());
				_verticesAllocator.SetBufferChunk(_verticesWriter.BeginWrite());
			}
			else if (_texture != texture ||
				_primitiveType != primitiveType)
			{
				// On a texture or primitive type change, pending geometry is drawn and writing
				// continues in the same chunks. If nothing is pending, only the new values are
				// recorded.
				var count = _indicesAllocator.AllocatedElements;

				if (count > 0)
				{
					var indexBuffer = (IndexBuffer)_indicesWriter.EndWrite(count);
					var vertexBuffer = (VertexBuffer)_verticesWriter.EndWrite(_verticesAllocator.AllocatedElements);

					DoRender(indexBuffer, vertexBuffer, _indicesAllocator.StartElement, count);

					_indicesAllocator.SetBufferChunk(_indicesWriter.ContinueWrite());
					_verticesAllocator.SetBufferChunk(_verticesWriter.ContinueWrite());
				}	
			}

            // Recorded after any flush, so the flushed geometry is drawn with the previous texture
            // and primitive type.
            _texture = texture;
			_primitiveType = primitiveType;
		}

		public unsafe PrimitiveBuffer AllocBuffer(int indicesCount, int verticesCount)
		{
			// BaseVertex is read before Alloc advances the count, so it points at the first new
			// vertex: StartElement 200 with 30 vertices allocated gives 230.
			return new PrimitiveBuffer
			{
				BaseVertex = _verticesAllocator.StartElement + _verticesAllocator.AllocatedElements,
				Indices = _indicesAllocator.Alloc(indicesCount),
				Vertices = _verticesAllocator.Alloc(verticesCount)
			};
		}

		/// <summary>
		/// Disposes only the two writers.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_indicesWriter.Dispose();
				_verticesWriter.Dispose();
			}
		}
	}
}
