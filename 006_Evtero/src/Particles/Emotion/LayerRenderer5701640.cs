/*
 * Turns each particle of a layer into an animated, rotated, square, textured quad written into a
 * batch's quad vertex buffer. Render pins the raw particle bytes as Particle5701640 records and
 * processes them in batches capped at 10922 quads, keeping one particle index across batches. For
 * each particle it picks a sprite frame by wrapping Frame into the sheet's range and sizes the
 * quad by SizeX. The quad is scaled per axis, rotated by Rotate, and centred on the layer position
 * plus the emit and particle offsets. Its colour keeps the layer's red and green, with blue and
 * alpha multiplied by the particle's values.
 */
using System;

using Evtero.Graphics;
using Evtero.Graphics.Batching;
using VertexLayout = Evtero.Graphics.VertexLayout;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	public class LayerRenderer5701640 : LayerRenderer
	{
		public override unsafe void Render ( Layer particleLayer, Vector2D position, Vector2D scale
            , Color color, BatchStateManager batchStateManager )
        {
			var spriteFrameSheet = particleLayer.SpriteFrameSheet;

			// No sprite sheet means nothing is drawn.
			if ( spriteFrameSheet == null ) return;

			var spriteTexture = spriteFrameSheet.Texture;

			// Zero particles skip the loop, so no buffer is prepared.
			int remainQuadCount = particleLayer.ParticlesCount;

			var colorLayer = new ColorF ( color );
			// Starts as the layer colour and is reused for every particle. Only B and A are
			// rewritten, so R and G keep the layer's red and green.
			var renderColor = colorLayer;

			var quadRenderBuffer = batchStateManager.UseQuadRenderBuffer ( VertexLayout.LayoutPosition2DColorFTexture.IntType );

			// Kept pinned during the reads; the array must hold at least ParticlesCount
			// Particle5701640 records.
			fixed ( byte * particlesPtr = particleLayer.ParticlesData )
			{
				var particlesF = ( Particle5701640 * ) particlesPtr;

				// Not reset per batch, so batches cover consecutive particles.
				int particlesIndex = 0;

				while ( remainQuadCount > 0 )
				{
					// 10922 particles fit one batch; 10923 need a second batch of 1.
					int quadCount = remainQuadCount > 10922 ? 10922 : remainQuadCount;
					remainQuadCount -= quadCount;

					// Runs before AllocBuffer; the allocation takes four vertices per quad.
					quadRenderBuffer.PrepareBuffer ( spriteTexture, quadCount );

					var buffer = ( VertexPosition2DColorFTexture * ) ( IntPtr ) quadRenderBuffer.AllocBuffer ( quadCount );

					// Fetched once per batch for the frame wrap below.
					var sheetFrameCount = spriteFrameSheet.FrameCount;
					double frameCountInverse = spriteFrameSheet.InverseFrameCount;

                    for (int particleCountEnd = particlesIndex + quadCount; particlesIndex < particleCountEnd; particlesIndex++ )
                    {
						var particle = particlesF [ particlesIndex ];
						
						// Frame is truncated toward zero by the cast, then reduced by
						// MathHelper.Mod with the frame count and its inverse.
						int frameSheetIndex = MathHelper.Mod ( ( int ) particle.Frame, sheetFrameCount, frameCountInverse );

						// Wraps a negative result: -3 with 10 frames becomes 7.
						if ( frameSheetIndex < 0 ) frameSheetIndex += sheetFrameCount;

						var spriteFrame = spriteFrameSheet.FrameArray [ frameSheetIndex ];
						// Layer blue 0.5 times particle ColorB 0.8 gives 0.4; red and green keep
						// the layer's values.
						renderColor.B = colorLayer.B * particle.ColorB;
						renderColor.A = colorLayer.A * particle.ColorA;

						// SizeX sets both axes, so the quad stays square across frames of
						// different source sizes.
						float frameScaleX = particle.SizeX * spriteFrame.InverseWidth;
						float frameScaleY = particle.SizeX * spriteFrame.InverseHeight;

						float halfWidth =  particle.SizeX * 0.5f;
						float halfHeight = halfWidth;

						// SizeX 32, InverseWidth 1/64, Offset.X 0, SourceWidth 64: x1 -16, x2 16.
						float x1 = -( halfWidth ) + spriteFrame.Offset.X * frameScaleX;
						float y1 = -( halfHeight ) + spriteFrame.Offset.Y * frameScaleY;
						float x2 = -( halfWidth ) + spriteFrame.SourceWidth * frameScaleX + spriteFrame.Offset.X * frameScaleX;
						float y2 = -( halfHeight ) + spriteFrame.SourceHeight * frameScaleY + spriteFrame.Offset.Y * frameScaleY;

						// The centre is neither scaled nor rotated.
						float particlePositionX = position.X + particle.EmitPosition.X + particle.Position.X;
						float particlePositionY = position.Y + particle.EmitPosition.Y + particle.Position.Y;

						// Rotate passes through ToRadians before Cos and Sin are taken.
						float rotationRadian = particle.Rotate.ToRadians ();

						float cosRotation = rotationRadian.Cos ();
						float sinRotation = rotationRadian.Sin ();

						// Per-axis scale followed by rotation: at 90 degrees with scale 1, corner
						// (16,16) maps to offset (-16,16).
						float rotationMatrix00 = cosRotation * scale.X;
						float rotationMatrix01 = -sinRotation * scale.Y;
						float rotationMatrix10 = sinRotation * scale.X;
						float rotationMatrix11 = cosRotation * scale.Y;

						#region Vertex

						float u1 = spriteFrame.U1;
						float v1 = spriteFrame.V1;
						float u2 = spriteFrame.U2;
						float v2 = spriteFrame.V2;

						// Corners (x1,y2), (x1,y1), (x2,y1), (x2,y2), each paired with the chosen
						// frame's matching u and v.
						buffer->Position.X = particlePositionX + ( rotationMatrix00 * x1 + rotationMatrix01 * y2 );
						buffer->Position.Y = particlePositionY + ( rotationMatrix10 * x1 + rotationMatrix11 * y2 );
						buffer->TextureCoordinates.X = u1;
						buffer->TextureCoordinates.Y = v2;
						buffer->Color = renderColor;
						// The pointer moves four slots per particle.
						buffer++;

						buffer->Position.X = particlePositionX + ( rotationMatrix00 * x1 + rotationMatrix01 * y1 );
						buffer->Position.Y = particlePositionY + ( rotationMatrix10 * x1 + rotationMatrix11 * y1 );
						buffer->TextureCoordinates.X = u1;
						buffer->TextureCoordinates.Y = v1;
						buffer->Color = renderColor;
						buffer++;

						buffer->Position.X = particlePositionX + ( rotationMatrix00 * x2 + rotationMatrix01 * y1 );
						buffer->Position.Y = particlePositionY + ( rotationMatrix10 * x2 + rotationMatrix11 * y1 );
						buffer->TextureCoordinates.X = u2;
						buffer->TextureCoordinates.Y = v1;
						buffer->Color = renderColor;
						buffer++;

						buffer->Position.X = particlePositionX + ( rotationMatrix00 * x2 + rotationMatrix01 * y2 );
						buffer->Position.Y = particlePositionY + ( rotationMatrix10 * x2 + rotationMatrix11 * y2 );
						buffer->TextureCoordinates.X = u2;
						buffer->TextureCoordinates.Y = v2;
						buffer->Color = renderColor;
						buffer++;

						#endregion
					}
				}

			}
		}
	}
}
