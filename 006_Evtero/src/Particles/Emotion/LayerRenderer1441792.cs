/*
 * Renders each particle of a layer as a rotated quad textured with the first sprite frame, in a
 * float-colour vertex buffer. Particles are read in place from the layer's byte array and split
 * into batches of up to 10922, and each one yields four vertices. The layer colour gives RGB, and
 * alpha is scaled by the particle. The corners are the sprite-derived extents, scaled by the layer
 * scale, rotated by the particle's Rotate, and moved to the sum of the layer, emit and particle
 * positions.
 */
namespace Evtero.Particles.Emotion
{
	public unsafe class LayerRenderer1441792 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// Nothing is drawn, and no buffer is requested, when the sheet is null.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			var colorF = new ColorF(color);
			// temp0 is copied into particleColor for every particle, so one particle's alpha
			// change never carries over to the next.
			ColorF temp0 = colorF;
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				Particle1441792* particles = (Particle1441792*)particlesDataPtr;
				// i runs over the whole array across batches; 22000 particles are sent as 10922,
				// 10922 and 156.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					// AllocBuffer follows PrepareBuffer with the same count, and the loop writes
					// exactly four vertices per particle into it.
					var buffer = (Evtero.Graphics.VertexPosition2DColorFTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle1441792 particle = particles[i];
						Evtero.Graphics.SpriteFrame sprite = spriteFrameSheet.FrameArray[0];
						ColorF particleColor = temp0;
						// Only alpha varies: layer alpha times particle alpha, over the layer RGB.
						particleColor.A = colorF.A * particle.ColorA;
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // Both axes take SizeX, so the quad's half width and half height match.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
						// Rotate is taken as degrees and converted to radians before the sine and
						// cosine.
						float rotation = Evtero.Utils.MathHelper.ToRadians(particle.Rotate);
						float cosValue = Evtero.Utils.MathHelper.Cos(rotation);
						float sinValue = Evtero.Utils.MathHelper.Sin(rotation);
					  // Each entry folds the scale in, so a corner is scaled by scale.X and
					  // scale.Y first and then rotated; with Rotate 90 and scale 1, corner (-16,
					  // 16) maps to (-16, -16).
					  float cos = cosValue * scale.X;
					  float sinNeg = -sinValue * scale.Y;
					  float sin = sinValue * scale.X;
					  float cosNeg = cosValue * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// The four corners are (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX,
						// i0sizeY), (i1sizeX, i1sizeY), with UVs taken from the matching sprite
						// corners.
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
