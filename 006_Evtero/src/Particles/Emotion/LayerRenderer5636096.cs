/*
 * Fills a float-colour quad buffer with one rotated, frame-animated quad per particle, reading the
 * particle structs straight from the layer's byte array. Work is split into batches of up to 10922
 * particles, and each batch is prepared and allocated before its vertices are written. For each
 * particle, the frame comes from Frame wrapped by the sheet's frame count, and the colour from the
 * layer with alpha scaled. The four corners come from the frame's offset and source size; they are
 * scaled, rotated by Rotate, and placed at the layer, emit and particle positions.
 */
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Renders Particle5636096 particles as rotated, frame-animated quads with per-particle alpha
	/// over the layer colour.
	/// </summary>
	public unsafe class LayerRenderer5636096 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			// Returns before any buffer is requested when there is no sheet.
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			// Converted once, since only the layer alpha is scaled per particle.
			var colorF = new ColorF(color);
			ColorF temp0 = colorF;
			// The float layout carries the per-particle alpha on each vertex.
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// The bytes must hold at least ParticlesCount of these structs.
				Particle5636096* particles = (Particle5636096*)particlesDataPtr;
				// i runs across all batches; 30000 particles go as 10922, 10922 and 8156.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// The counts given to PrepareBuffer and AllocBuffer match, and four vertices
					// are written per particle.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorFTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					// Frame data is read once per batch and reused for each particle's lookup.
					var colorArray = spriteFrameSheet.FrameArray;
					var frameCount = spriteFrameSheet.FrameCount;
					var invFrameCount = spriteFrameSheet.InverseFrameCount;
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle5636096 particle = particles[i];
						// Frame is truncated to an int before Mod, so 3.9 is passed as 3.
						int frameIndex = Evtero.Utils.MathHelper.Mod((int)particle.Frame, frameCount, invFrameCount);
						// A negative result is raised by frameCount, so -2 with 5 frames becomes
						// 3.
						if (frameIndex < 0)
						{
							frameIndex += frameCount;
						}
						Evtero.Graphics.SpriteFrame sprite = colorArray[frameIndex];
						// Copying temp0 each time keeps the alpha change local to this particle.
						ColorF particleColor = temp0;
						// RGB is the layer's, and alpha is layer alpha times particle alpha, for
						// example 1.0 × 0.25 = 0.25.
						particleColor.A = colorF.A * particle.ColorA;
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // Both axes use SizeX, so the half width and half height are equal.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  // For example, SizeX 20, InverseWidth 0.05, Offset.X 2 and SourceWidth 10
					  // give factor 1, i0sizeX -8 and i1sizeX 2.
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
						// Rotate is taken as degrees and converted to radians.
						float rotation = Evtero.Utils.MathHelper.ToRadians(particle.Rotate);
						float cosValue = Evtero.Utils.MathHelper.Cos(rotation);
						float sinValue = Evtero.Utils.MathHelper.Sin(rotation);
					  // Scale is folded into the rotation, so offsets are scaled by scale.X and
					  // scale.Y and then rotated; with Rotate 180 and scale 1, offset (-8, 2)
					  // becomes about (8, -2).
					  float cos = cosValue * scale.X;
					  float sinNeg = -sinValue * scale.Y;
					  float sin = sinValue * scale.X;
					  float cosNeg = cosValue * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Corners go (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX, i0sizeY),
						// (i1sizeX, i1sizeY), each with its matching frame UV.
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
