/*
 * Renders every particle as an axis-aligned quad textured with the frame selected by its Frame
 * value, coloured with the unchanged layer colour. The particle structs are taken directly from
 * the layer's byte array and emitted in batches of up to 10922 into a quad buffer with position,
 * colour and texture. For each particle, the frame's offset and source size and the particle's
 * SizeX set the corner offsets. These offsets are scaled by the layer scale and added to the
 * layer, emit and particle positions.
 */
namespace Evtero.Particles.Emotion
{
	public unsafe class LayerRenderer5242888 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// Without a sprite sheet the call returns before touching the batch state.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// The bytes must hold at least ParticlesCount of these structs.
				Particle5242888* particles = (Particle5242888*)particlesDataPtr;
				// i is shared by all batches; 21844 particles go as exactly two full batches of
				// 10922.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// PrepareBuffer and AllocBuffer receive matching counts, and each particle
					// writes four vertices.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					// Frame data is read once per batch and reused for each particle's lookup.
					var colorArray = spriteFrameSheet.FrameArray;
					var frameCount = spriteFrameSheet.FrameCount;
					var invFrameCount = spriteFrameSheet.InverseFrameCount;
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle5242888 particle = particles[i];
						// The cast truncates Frame, so 2.9 is passed to Mod as 2.
						int frameIndex = Evtero.Utils.MathHelper.Mod((int)particle.Frame, frameCount, invFrameCount);
						// A negative result gets frameCount added, so -3 with 5 frames becomes 2.
						if (frameIndex < 0)
						{
							frameIndex += frameCount;
						}
						Evtero.Graphics.SpriteFrame sprite = colorArray[frameIndex];
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // The vertical factor uses SizeX as well, so both half sizes are the same.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  // For example, SizeX 10, InverseWidth 0.1, Offset.X 0 and SourceWidth 10
					  // give factor 1, i0sizeX -5 and i1sizeX 5.
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
					  // With cos 1 and sin 0 there is no rotation; offsets are only scaled by
					  // scale.X and scale.Y, not the centre.
					  float cos = 1.0f * scale.X;
					  float sinNeg = -0.0f * scale.Y;
					  float sin = 0.0f * scale.X;
					  float cosNeg = 1.0f * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Corners go (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX, i0sizeY),
						// (i1sizeX, i1sizeY), each paired with the matching U and V values.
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
