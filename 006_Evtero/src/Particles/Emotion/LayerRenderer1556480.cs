/*
 * Draws each particle as a rotated quad textured with the first sprite frame and coloured per
 * particle, into a float-colour quad buffer. The particle structs are read directly out of the
 * layer's bytes and written in batches of at most 10922. Each particle's own RGB is multiplied by
 * the layer colour, and its alpha by the layer alpha. Its corners are scaled, rotated by Rotate,
 * and placed at the sum of the layer, emit and particle positions.
 */
namespace Evtero.Particles.Emotion
{
	public unsafe class LayerRenderer1556480 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// A missing sheet ends the call before any buffer is requested.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			var colorF = new ColorF(color);
			// temp0 starts white and is reused; only its RGB is overwritten per particle, and the
			// copy's alpha is always replaced below.
			ColorF temp0 = ColorF.White;
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// ParticlesData must hold at least ParticlesCount of these structs.
				Particle1556480* particles = (Particle1556480*)particlesDataPtr;
				// i is not reset per batch, so it indexes the full particle array; 15000 particles
				// go in batches of 10922 and 4078.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// PrepareBuffer and AllocBuffer are called with the same count, and four
					// vertices per particle fill the allocation.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorFTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle1556480 particle = particles[i];
						Evtero.Graphics.SpriteFrame sprite = spriteFrameSheet.FrameArray[0];
						temp0.R = particle.ColorR; temp0.G = particle.ColorG; temp0.B = particle.ColorB;
						ColorF particleColor = temp0;
						// Channels multiply, so particle red 0.5 under layer red 0.8 gives 0.4,
						// and particle alpha 0.5 under layer alpha 0.6 gives 0.3.
						particleColor.R *= colorF.R;
						particleColor.G *= colorF.G;
						particleColor.B *= colorF.B;
						particleColor.A = colorF.A * particle.ColorA;
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // Height uses SizeX too, so one size drives both axes.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  // For example, SizeX 32, InverseHeight 0.015625, Offset.Y 0 and SourceHeight
					  // 64 give factor 0.5, i0sizeY -16 and i1sizeY 16.
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
						// Rotate is treated as degrees and converted to radians here.
						float rotation = Evtero.Utils.MathHelper.ToRadians(particle.Rotate);
						float cosValue = Evtero.Utils.MathHelper.Cos(rotation);
						float sinValue = Evtero.Utils.MathHelper.Sin(rotation);
					  // Scale is folded into the rotation entries, so local offsets are scaled by
					  // scale.X and scale.Y and then rotated, while the centre is not scaled.
					  float cos = cosValue * scale.X;
					  float sinNeg = -sinValue * scale.Y;
					  float sin = sinValue * scale.X;
					  float cosNeg = cosValue * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Corners are written (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX,
						// i0sizeY), (i1sizeX, i1sizeY), each with its matching sprite UV.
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
