#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1179720.cs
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
    /// Draws each particle as an axis-aligned textured quad from frame 0 of the sheet, coloured by
    /// the layer colour with its alpha scaled by the particle's ColorA.
    /// </summary>
    public class LayerRenderer1179720 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// ParticlesData must hold at least ParticlesCount records of this particle struct, since
        /// they are read by index with no bounds check; a count of zero writes nothing.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            // Built once per call. sourcecolor is reused for every particle, so R, G and B keep
            // the layer colour's values and only A is rewritten per particle.
            ColorF colorf = new ColorF(color);
            ColorF sourcecolor = colorf;
            // This layout must match the VertexPosition2DColorFTexture struct used for the writes
            // below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
            // Pinning keeps the array in place while the raw pointer is in use.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1179720* particlePtr= (Particle1179720*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // A batch takes at most 10922 particles; 25000 particles split into 10922,
                    // 10922 and 3156, and pIndex keeps counting across batches.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // Four vertices follow per particle, so this allocation is filled with 4 * max
                    // entries.
                    VertexPosition2DColorFTexture* vertexArray = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1179720 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                        // Layer alpha 0.5 with ColorA 0.4 gives a vertex alpha of 0.2.
                        sourcecolor.A = colorf.A * rpar.ColorA;
                      
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        // Both factors come from SizeX, so the quad is square; SizeX 32 and
                        // InverseWidth 1/64 give sizeX 0.5.
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // The frame's Offset shifts the edges; with zero Offset, SourceWidth 64
                        // and sizeX 0.5, px is -16 and pZ is 16.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The centre adds the render position, the emit position and the particle
                        // position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // A pure scale with no rotation, so a corner is placed at (x + scale.X *
                        // local x, y + scale.Y * local y).
                        float matrixm00 = 1F * scale.X;
                        float matirxm01 = -0F * scale.Y;
                        float matrixm10 = 0F * scale.X;
                        float matrixm11 = 1F * scale.Y;

                        // On every corner u1 pairs with px and v1 with py, so the image is not
                        // mirrored.
                        float u1 = sframe.U1;
                        float v1 = sframe.V1;
                        float u2 = sframe.U2;
                        float v2 = sframe.V2;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        // The next corners are (px, py), (pZ, py) and (pZ, pW), in that order.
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
