/*
 * Fills an instanced quad buffer, obtained from the BatchStateManager, with one record per quad.
 * Each record holds the destination, the texture region, a 2D transform, an origin and a color.
 * Quads are not expanded into corner vertices here. Begin or BeginBatch selects the buffer.
 * PrepareNextBatch then declares the texture and the quad count for each run, and the Add methods
 * reserve records with AllocBuffer and fill them through a raw pointer. Position and size share
 * one four-component field, and the UV start and UV extent share another.
 */
using Evtero.Graphics.States;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Batching
{
	public unsafe class InstancedQuadBatch : IQuadBatch
	{
		readonly BatchStateManager _batcher;
		/// <summary>
		/// Null until Begin or BeginBatch runs; RenderSupport and every Add method dereference it.
		/// </summary>
		IQuadRenderBuffer _renderBuffer;

		public InstancedQuadBatch(BatchStateManager batcher)
		{
			_batcher = batcher;
		}

		public RenderSupport RenderSupport
		{
			get { return _renderBuffer.RenderSupport; }
		}

		public void Begin()
		{
			// Only selects the buffer; PrepareNextBatch must still be called with the texture
			// before quads are added.
			_renderBuffer = _batcher.UseQuadInstancedRenderBuffer(LayoutPosition2DTransformColorTexture.IntType);
		}

		public void BeginBatch(Texture2D texture, int quadCount)
		{
			_renderBuffer = _batcher.UseQuadInstancedRenderBuffer(LayoutPosition2DTransformColorTexture.IntType);
			// Same as Begin followed by PrepareNextBatch, done in one call.
			_renderBuffer.PrepareBuffer(texture, quadCount);
		}

		public void PrepareNextBatch(Texture2D texture, int quadCount)
		{
			_renderBuffer.PrepareBuffer(texture, quadCount);
		}

		public void AddQuad(RectangleF destRect, float u1, float v1, float u2, float v2, Vector2D origin, Matrix2D transform, Color color)
		{
			// QuadRenderBuffer.AllocBuffer, for example, reserves four allocator elements per
			// quad, and this record is written at the returned address.
			var buffer = (VertexPosition2DTransformColorTexture*)_renderBuffer.AllocBuffer(1);

			buffer->Position.X = destRect.X;
			buffer->Position.Y = destRect.Y;
			// Z and W carry the width and height, not depth.
			buffer->Position.Z = destRect.Width;
			buffer->Position.W = destRect.Height;

			buffer->TextureCoordinates.X = u1;
			buffer->TextureCoordinates.Y = v1;
			// UVs are stored as a start and an extent: u1 = 0.25 and u2 = 0.75 give X = 0.25 and Z
			// = 0.5.
			buffer->TextureCoordinates.Z = u2 - u1;
			buffer->TextureCoordinates.W = v2 - v1;

			buffer->Transform = transform;
			buffer->Origin = origin;

			buffer->Color = color;
		}

		public void AddGlyphs(RenderQuad[] glyphs, int offset, int count, Vector2D position, Vector2D origin, Matrix2D transform, Color color)
		{
			// All records for the range are reserved in one call and then walked with buffer++.
			// The capacity check in PrepareBuffer only covers the quad count that was declared
			// there.
			var buffer = (VertexPosition2DTransformColorTexture*)_renderBuffer.AllocBuffer(count);
			// count becomes the exclusive end index: offset 3 and count 4 loop over glyphs 3 to 6.
			count += offset;

			for (; offset < count; offset++)
			{
				var quad = glyphs[offset];

				// Every glyph shares the same position; each glyph's own X1,Y1 offset goes into
				// the origin below instead.
				buffer->Position.X = position.X;
				buffer->Position.Y = position.Y;
				buffer->Position.Z = quad.X2 - quad.X1;
				buffer->Position.W = quad.Y2 - quad.Y1;

				buffer->TextureCoordinates.X = quad.U1;
				buffer->TextureCoordinates.Y = quad.V1;
				buffer->TextureCoordinates.Z = quad.U2 - quad.U1;
				buffer->TextureCoordinates.W = quad.V2 - quad.V1;

				buffer->Transform = transform;
				// Subtracting the glyph's X1,Y1 from the origin carries its placement within the
				// text through the origin field, not through the shared position.
				buffer->Origin.X = origin.X - quad.X1;
				buffer->Origin.Y = origin.Y - quad.Y1;

				buffer->Color = color;

				buffer++;
			}
		}

		public void AddGlyphs(RenderQuad[,] glyphs, int offset, int count, int layersCount, Vector2D position, Vector2D origin, Matrix2D transform, Color color)
		{
			// Reserves count × layersCount records, written layer by layer: with 4 glyphs and 2
			// layers, records 0–3 are layer 0 and records 4–7 are layer 1.
			var buffer = (VertexPosition2DTransformColorTexture*)_renderBuffer.AllocBuffer(count * layersCount);
			count += offset;

			for (int i = 0; i < layersCount; i++)
			{
				for (int j = offset; j < count; j++)
				{
					var quad = glyphs[i, j];

					buffer->Position.X = position.X;
					buffer->Position.Y = position.Y;
					buffer->Position.Z = quad.X2 - quad.X1;
					buffer->Position.W = quad.Y2 - quad.Y1;

					buffer->TextureCoordinates.X = quad.U1;
					buffer->TextureCoordinates.Y = quad.V1;
					buffer->TextureCoordinates.Z = quad.U2 - quad.U1;
					buffer->TextureCoordinates.W = quad.V2 - quad.V1;

					buffer->Transform = transform;
					buffer->Origin.X = origin.X - quad.X1;
					buffer->Origin.Y = origin.Y - quad.Y1;
					buffer->Color = color;

					buffer++;
				}
			}
		}    

		public void AddSprite(SpriteFrame frame, Vector2D position, Vector2D origin, Matrix2D transform, Color color)
		{
			// The frame's offset is folded into the origin, the same way glyph offsets are.
			origin.X -= frame.Offset.X;
			origin.Y -= frame.Offset.Y;

			var buffer = (VertexPosition2DTransformColorTexture*)_renderBuffer.AllocBuffer(1);

			buffer->Position.X = position.X;
			buffer->Position.Y = position.Y;
			// Size comes from the frame's SourceWidth and SourceHeight, not from its UV extent.
			buffer->Position.Z = frame.SourceWidth;
			buffer->Position.W = frame.SourceHeight;

			buffer->TextureCoordinates.X = frame.U1;
			buffer->TextureCoordinates.Y = frame.V1;
			buffer->TextureCoordinates.Z = frame.U2 - frame.U1;
			buffer->TextureCoordinates.W = frame.V2 - frame.V1;

			buffer->Transform = transform;
			buffer->Origin = origin;
			buffer->Color = color;
		}

        public void AddTexture(Texture2D texture, RectangleF destRect, Rectangle srcRect, Vector2D origin, Matrix2D transform, Color color)
		{
			var buffer = (VertexPosition2DTransformColorTexture*)_renderBuffer.AllocBuffer(1);

			buffer->Position.X = destRect.X;
			buffer->Position.Y = destRect.Y;
			buffer->Position.Z = destRect.Width;
			buffer->Position.W = destRect.Height;

			// Converts the pixel source rectangle to normalized UVs: X = 64 on a 256-wide texture
			// gives 0.25.
			buffer->TextureCoordinates.X = srcRect.X * texture.InverseWidth;
			buffer->TextureCoordinates.Y = srcRect.Y * texture.InverseHeight;
			buffer->TextureCoordinates.Z = srcRect.Width * texture.InverseWidth;
			buffer->TextureCoordinates.W = srcRect.Height * texture.InverseHeight;

			buffer->Transform = transform;
			buffer->Origin = origin;

			buffer->Color = color;
		}
	}
}
