/*
 * Draws every particle of a layer as a textured, unrotated quad, using the first frame of the
 * layer's sprite sheet and the layer colour unchanged on all four corners. Render reads the
 * particle structs straight from the layer's raw bytes. It asks the batch state manager for a quad
 * buffer in the position, colour and texture layout, then fills that buffer in batches. Each
 * particle becomes four vertices whose corners come from its size, the sprite's offset and source
 * size, and the layer scale.
 */
namespace Evtero.Particles.Emotion
{
	public unsafe class LayerRenderer1048584 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// A layer with no sprite sheet draws nothing and returns before any buffer is
			// requested.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// The pinned bytes are read as Particle1048584 structs, so ParticlesData must hold
				// at least ParticlesCount of them.
				Particle1048584* particles = (Particle1048584*)particlesDataPtr;
				// i is not reset per batch, so it keeps indexing the whole particle array while
				// each batch fills a fresh buffer; 25000 particles go out as 10922, 10922 and
				// 3156.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// PrepareBuffer and AllocBuffer get the same count, and the pointer then
					// advances four vertices per particle.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle1048584 particle = particles[i];
						Evtero.Graphics.SpriteFrame sprite = spriteFrameSheet.FrameArray[0];
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // The vertical factor also uses SizeX, and halfsizeY equals halfsizeX, so
					  // one size drives both axes.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  // With SizeX 32, InverseWidth 0.015625, Offset.X 0 and SourceWidth 64, the
					  // factor is 0.5, i0sizeX is -16 and i1sizeX is 16.
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
					  // These are the cos 1 and sin 0 entries, so there is no rotation: each
					  // corner offset is only scaled by scale.X or scale.Y, while the centre cx,
					  // cy is not scaled.
					  float cos = 1.0f * scale.X;
					  float sinNeg = -0.0f * scale.Y;
					  float sin = 0.0f * scale.X;
					  float cosNeg = 1.0f * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Corners go (i0sizeX, i1sizeY) with U1,V2, then (i0sizeX, i0sizeY),
						// (i1sizeX, i0sizeY) and (i1sizeX, i1sizeY), each with its matching UV
						// corner.
						buffer->Position.X = cx + (cos * i0sizeX + sinNeg * i1sizeY);
						buffer->Position.Y = cy + (sin * i0sizeX + cosNeg * i1sizeY);
						buffer->TextureCoordinates.X = U1;
						buffer->TextureCoordinates.Y = V2;
						buffer->Color = color;
						buffer++;
						buffer->Position.X = cx + (cos * i0sizeX + sinNeg * i0sizeY);
						buffer->Position.Y = cy + (sin * i0sizeX + cosNeg * i0sizeY);
						buffer->TextureCoordinates.X = U1;
						buffer->TextureCoordinates.Y = V1;
						buffer->Color = color;
						buffer++;
						buffer->Position.X = cx + (cos * i1sizeX + sinNeg * i0sizeY);
						buffer->Position.Y = cy + (sin * i1sizeX + cosNeg * i0sizeY);
						buffer->TextureCoordinates.X = U2;
						buffer->TextureCoordinates.Y = V1;
						buffer->Color = color;
						buffer++;
						buffer->Position.X = cx + (cos * i1sizeX + sinNeg * i1sizeY);
						buffer->Position.Y = cy + (sin * i1sizeX + cosNeg * i1sizeY);
						buffer->TextureCoordinates.X = U2;
						buffer->TextureCoordinates.Y = V2;
						buffer->Color = color;
						buffer++;
					}
				}
			}
		}
	}
}
