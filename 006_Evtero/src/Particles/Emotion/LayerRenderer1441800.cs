#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1441800.cs
//
// Source file for the Emotion Particles auto converter ver 1.0.0
//-----------------------------------------------------------------------------
#endregion
using System;
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Draws each particle as a rotated, scaled textured quad from frame 0 of the sheet, coloured
    /// by the layer colour with its alpha scaled by the particle's ColorA.
    /// </summary>
    public class LayerRenderer1441800 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// ParticlesData must contain at least ParticlesCount records, because the loop indexes
        /// them with no bounds check; a count of zero writes nothing.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            // Converted once per call. sourcecolor is reused, so R, G and B stay at the layer
            // colour's values and only A changes per particle.
            ColorF colorf = new ColorF(color);
            ColorF sourcecolor = colorf;
            // This layout must match the VertexPosition2DColorFTexture cast below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
            // Pinning keeps the array still while the raw pointer is used.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1441800* particlePtr= (Particle1441800*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // At most 10922 particles go into each batch, so 25000 become 10922, 10922 and
                    // 3156; pIndex carries across batches.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // Four vertices per particle means 4 * max entries are written here.
                    VertexPosition2DColorFTexture* vertexArray = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1441800 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                        // Layer alpha 0.8 with ColorA 0.5 gives a vertex alpha of 0.4.
                        sourcecolor.A = colorf.A * rpar.ColorA;
                      
                        // Both factors come from SizeX, so the quad is square; SizeX 32 with
                        // InverseWidth 1/64 gives sizeX 0.5.
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // Edges measured from the centre and moved by the frame Offset; zero
                        // Offset, SourceWidth 64 and sizeX 0.5 put px at -16 and pZ at 16.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The centre sums the render position, the emit position and the particle
                        // position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // Rotate is in degrees and is applied after scaling on the local axes; at
                        // 90 degrees, corner (px, pW) lands near (x - scale.Y * pW, y + scale.X *
                        // px).
                        float rad = MathHelper.ToRadians(rpar.Rotate);
                        float cos = MathHelper.Cos(rad);
                        float sin = MathHelper.Sin(rad);
                        float matrixm00 = cos * scale.X;
                        float matirxm01 = -sin * scale.Y;
                        float matrixm10 = sin * scale.X;
                        float matrixm11 = cos * scale.Y;

                        // UVs stay tied to their corners (u1 with px, v1 with py), so the image
                        // turns with the quad.
                        float u1 = sframe.U1;
                        float v1 = sframe.V1;
                        float u2 = sframe.U2;
                        float v2 = sframe.V2;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        // The corners continue in order: (px, py), (pZ, py), then (pZ, pW).
                        ++vertexArray;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * py);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * py);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v1;
                        (*vertexArray).Color = sourcecolor;
                        ++vertexArray;
                        (*vertexArray).Position.X = x + (matrixm00 * pZ + matirxm01 * py);
                        (*vertexArray).Position.Y = y + (matrixm10 * pZ + matrixm11 * py);
                        (*vertexArray).TextureCoordinates.X = u2;
                        (*vertexArray).TextureCoordinates.Y = v1;
                        (*vertexArray).Color = sourcecolor;
                        ++vertexArray;
                        (*vertexArray).Position.X = x + (matrixm00 * pZ + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * pZ + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u2;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        ++vertexArray;
                    }
                }
            }
        }
        #endregion
    }
}
