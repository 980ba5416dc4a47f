/*
 * Fills a float-colour quad buffer with one axis-aligned quad per particle, reading the particles
 * directly from the layer's raw bytes. Batches of up to 10922 particles are prepared and allocated
 * in turn. Each particle writes four vertices whose corners come from its SizeX, the first sprite
 * frame's offset and source size, and the layer scale. The quad is placed at the layer position
 * plus the emit position plus the particle position.
 */
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Renders Particle1179656 particles as axis-aligned quads from the first frame, with
	/// per-particle alpha over the layer colour.
	/// </summary>
	public unsafe class LayerRenderer1179656 : LayerRenderer
	{
		public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, Evtero.Graphics.Batching.BatchStateManager batchStateManager)
		{
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;
			if (spriteFrameSheet == null)
				return;
			var texture = spriteFrameSheet.Texture;
			var particlesCount = particleLayer.ParticlesCount;
			// The float colour is built once, since only its alpha is scaled per particle.
			var colorF = new ColorF(color);
			ColorF temp0 = colorF;
			// The ColorF layout is needed because each vertex carries a per-particle float alpha
			// instead of the plain Color.
			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
			fixed (byte* particlesDataPtr = particleLayer.ParticlesData)
			{
				// ParticlesData must hold at least ParticlesCount of these structs.
				Particle1179656* particles = (Particle1179656*)particlesDataPtr;
				// i carries across batches, so the particle index keeps running while each batch
				// writes to its own buffer; 12000 particles give batches of 10922 and 1078.
				for (int i = 0; particlesCount > 0;)
				{
					int bufferItemsCount = particlesCount > 10922 ? 10922 : particlesCount;
					particlesCount -= bufferItemsCount;
					// Each batch prepares the texture and count, then AllocBuffer returns space
					// that is filled with four vertices per particle.
					quadRenderBuffer.PrepareBuffer(texture, bufferItemsCount);
					var buffer = (Evtero.Graphics.VertexPosition2DColorFTexture*)quadRenderBuffer.AllocBuffer(bufferItemsCount);
					for (int end = i + bufferItemsCount; i < end; i++)
					{
						Particle1179656 particle = particles[i];
						Evtero.Graphics.SpriteFrame sprite = spriteFrameSheet.FrameArray[0];
						// RGB is the layer colour. Alpha is layer alpha
						// times particle alpha, for example 0.5 × 0.4 = 0.2.
						ColorF particleColor = temp0;
						particleColor.A = colorF.A * particle.ColorA;
					  float invSXsizeX = particle.SizeX * sprite.InverseWidth;
					  // Height uses SizeX as well, so the quad's two half sizes are equal.
					  float invSYsizeY = particle.SizeX * sprite.InverseHeight;
					  float halfsizeX = particle.SizeX * 0.5f;
					  float halfsizeY = halfsizeX;
					  float i0sizeX = -halfsizeX + sprite.Offset.X * invSXsizeX;
					  float i0sizeY = -halfsizeY + sprite.Offset.Y * invSYsizeY;
					  // i1 is i0 plus the scaled source extent; for example SizeX 20, InverseWidth
					  // 0.05, Offset.X 2 and SourceWidth 10 give factor 1, i0sizeX -8 and i1sizeX
					  // 2.
					  float i1sizeX = -halfsizeX + sprite.SourceWidth * invSXsizeX + sprite.Offset.X * invSXsizeX;
					  float i1sizeY = -halfsizeY + sprite.SourceHeight * invSYsizeY + sprite.Offset.Y * invSYsizeY;
						float cx = position.X + particle.EmitPosition.X + particle.Position.X;
						float cy = position.Y + particle.EmitPosition.Y + particle.Position.Y;
					  // The fixed cos 1 and sin 0 mean no rotation, so corners are only scaled by
					  // scale.X and scale.Y around the unscaled centre.
					  float cos = 1.0f * scale.X;
					  float sinNeg = -0.0f * scale.Y;
					  float sin = 0.0f * scale.X;
					  float cosNeg = 1.0f * scale.Y;
						float U1 = sprite.U1;
						float V1 = sprite.V1;
						float U2 = sprite.U2;
						float V2 = sprite.V2;
						// Vertices go (i0sizeX, i1sizeY), (i0sizeX, i0sizeY), (i1sizeX, i0sizeY),
						// (i1sizeX, i1sizeY), each paired with the matching U1/U2 and V1/V2
						// corner.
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
