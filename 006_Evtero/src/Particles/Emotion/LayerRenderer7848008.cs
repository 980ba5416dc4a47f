/*
 * Draws each particle as a rotated, frame-animated, separately sized quad with its own colour,
 * into a float-colour quad buffer. Particle structs are read straight from the layer's byte array
 * and written in batches of up to 10922. Each particle picks a frame from Frame wrapped by the
 * frame count, then multiplies its RGB by the layer colour and its alpha by the layer alpha. It
 * builds its corners from SizeX, SizeY and the frame's offset and source size, which are then
 * scaled, rotated by Rotate, and placed at the layer, emit and particle positions.
 */
namespace Evtero.Particles.Emotion
{
	public unsafe class LayerRenderer7848008 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// A null sheet ends the call before any buffer is requested.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			var colorF = new ColorF(color);
			// temp0 starts white and is reused; each particle overwrites its RGB, and the copy's
			// alpha is replaced below.
			ColorF temp0 = ColorF.White;
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// ParticlesData must hold at least ParticlesCount of these structs.
				Particle7848008* particles = (Particle7848008*)particlesDataPtr;
				// i is shared across batches; 10923 particles go as 10922 and then 1.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// Matching counts go to PrepareBuffer and AllocBuffer, and each particle fills
					// four vertices.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorFTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					// The frame array and counts are read once per batch.
					var colorArray = spriteFrameSheet.FrameArray;
					var frameCount = spriteFrameSheet.FrameCount;
					var invFrameCount = spriteFrameSheet.InverseFrameCount;
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle7848008 particle = particles[i];
						// The truncating cast passes a Frame of 4.5 to Mod as 4.
						int frameIndex = Evtero.Utils.MathHelper.Mod((int)particle.Frame, frameCount, invFrameCount);
						// A negative result is raised by frameCount, so -1 with 8 frames becomes
						// 7.
						if (frameIndex < 0)
						{
							frameIndex += frameCount;
						}
						Evtero.Graphics.SpriteFrame sprite = colorArray[frameIndex];
						temp0.R = particle.ColorR; temp0.G = particle.ColorG; temp0.B = particle.ColorB;
						ColorF particleColor = temp0;
						// Each channel is multiplied: particle green 0.5 under layer green 0.5
						// gives 0.25, and particle alpha 1.0 under layer alpha 0.4 gives 0.4.
						particleColor.R *= colorF.R;
						particleColor.G *= colorF.G;
						particleColor.B *= colorF.B;
						particleColor.A = colorF.A * particle.ColorA;
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // Width and height scale separately: SizeX 40 and SizeY 20 with a 64 by 64
					  // source, inverse sizes 0.015625 and zero offsets give X from -20 to 20 and
					  // Y from -10 to 10.
					  float invSYsizeY = particle.SizeY * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = particle.SizeY * 0.5f;
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
						// Rotate is treated as degrees and converted to radians.
						float rotation = Evtero.Utils.MathHelper.ToRadians(particle.Rotate);
						float cosValue = Evtero.Utils.MathHelper.Cos(rotation);
						float sinValue = Evtero.Utils.MathHelper.Sin(rotation);
					  // Scale is folded into the rotation, so offsets are scaled by scale.X and
					  // scale.Y and then rotated, with the centre left unscaled.
					  float cos = cosValue * scale.X;
					  float sinNeg = -sinValue * scale.Y;
					  float sin = sinValue * scale.X;
					  float cosNeg = cosValue * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Corners go (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX, i0sizeY),
						// (i1sizeX, i1sizeY), each with the matching frame UVs.
						buffer->Position.X = cx + (cos * i0sizeX + sinNeg * i1sizeY);
						buffer->Position.Y = cy + (sin * i0sizeX + cosNeg * i1sizeY);
						buffer->TextureCoordinates.X = U1;
						buffer->TextureCoordinates.Y = V2;
						buffer->Color = particleColor;
						buffer++;
						buffer->Position.X = cx + (cos * i0sizeX + sinNeg * i0sizeY);
						buffer->Position.Y = cy + (sin * i0sizeX + cosNeg * i0sizeY);
						buffer->TextureCoordinates.X = U1;
						buffer->TextureCoordinates.Y = V1;
						buffer->Color = particleColor;
						buffer++;
						buffer->Position.X = cx + (cos * i1sizeX + sinNeg * i0sizeY);
						buffer->Position.Y = cy + (sin * i1sizeX + cosNeg * i0sizeY);
						buffer->TextureCoordinates.X = U2;
						buffer->TextureCoordinates.Y = V1;
						buffer->Color = particleColor;
						buffer++;
						buffer->Position.X = cx + (cos * i1sizeX + sinNeg * i1sizeY);
						buffer->Position.Y = cy + (sin * i1sizeX + cosNeg * i1sizeY);
						buffer->TextureCoordinates.X = U2;
						buffer->TextureCoordinates.Y = V2;
						buffer->Color = particleColor;
						buffer++;
					}
				}
			}
		}
	}
}
