/*
 * Draws each particle as an unrotated quad, using a sprite frame chosen by the particle's Frame
 * value, with the layer colour on every vertex. Particles are read in place from the layer's byte
 * array. They are written in batches of at most 10922 into a quad buffer with position, colour and
 * texture coordinates. Each particle picks its frame and sizes the quad from SizeX and that
 * frame's offset and source size. The quad is then scaled by the layer scale and placed at the
 * layer, emit and particle positions.
 */
namespace Evtero.Particles.Emotion
{
	public unsafe class LayerRenderer5242880 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// A null sheet returns before any buffer is requested.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// ParticlesData must hold at least ParticlesCount of these structs.
				Particle5242880* particles = (Particle5242880*)particlesDataPtr;
				// i keeps counting across batches, so each batch continues where the last one
				// ended; 11000 particles give 10922 then 78.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// The same count goes to PrepareBuffer and AllocBuffer, and four vertices per
					// particle are written.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					// The frame array, frame count and inverse count are read once per batch and
					// passed to Mod for every particle.
					var colorArray = spriteFrameSheet.FrameArray;
					var frameCount = spriteFrameSheet.FrameCount;
					var invFrameCount = spriteFrameSheet.InverseFrameCount;
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle5242880 particle = particles[i];
						// Frame is truncated to an integer before Mod, so a Frame of 6.7 is passed
						// as 6.
						int frameIndex = Evtero.Utils.MathHelper.Mod((int)particle.Frame, frameCount, invFrameCount);
						// A negative result is lifted by frameCount, so -1 with 4 frames becomes
						// index 3.
						if (frameIndex < 0)
						{
							frameIndex += frameCount;
						}
						Evtero.Graphics.SpriteFrame sprite = colorArray[frameIndex];
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // Height also uses SizeX, so the quad's half sizes are equal.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  // With SizeX 32, InverseWidth 0.015625, Offset.X 0 and SourceWidth 64, the
					  // factor is 0.5 and the X extent runs from -16 to 16; frames with other
					  // offsets shift it.
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
					  // The fixed cos 1 and sin 0 mean no rotation, so corners are scaled by
					  // scale.X and scale.Y about the unscaled centre.
					  float cos = 1.0f * scale.X;
					  float sinNeg = -0.0f * scale.Y;
					  float sin = 0.0f * scale.X;
					  float cosNeg = 1.0f * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Corners are (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX, i0sizeY),
						// (i1sizeX, i1sizeY), each with the matching frame UVs.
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
