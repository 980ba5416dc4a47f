#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1310728.cs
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
    /// Draws each particle as a rotated, scaled textured quad from frame 0 of the sheet, with every
    /// vertex tinted by the colour passed to Render.
    /// </summary>
    public class LayerRenderer1310728 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// ParticlesData must hold at least ParticlesCount records of this particle struct, read by
        /// index with no bounds check; a count of zero writes nothing.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            Color sourcecolor = color;
            // This layout must match the VertexPosition2DColorTexture cast below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorTexture.IntType);
            // Pinning holds the array in place while the raw pointer is in use.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1310728* particlePtr= (Particle1310728*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // At most 10922 particles per batch: 25000 particles split into 10922, 10922
                    // and 3156, with pIndex continuing across batches.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // Four vertices per particle, so this allocation receives 4 * max entries.
                    VertexPosition2DColorTexture* vertexArray = (VertexPosition2DColorTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1310728 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                      
                        // Both factors use SizeX, so the quad is square; SizeX 32 and InverseWidth
                        // 1/64 give 0.5.
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // With zero Offset, SourceWidth 64 and sizeX 0.5, the edges px and pZ are
                        // -16 and 16 from the centre.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The centre is the render position plus the emit position plus the
                        // particle position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // Rotate is in degrees. The corner is scaled on its own axes first and
                        // then rotated; at 90 degrees cos is about 0 and sin 1, so corner (px, pW)
                        // lands near (x - scale.Y * pW, y + scale.X * px).
                        float rad = MathHelper.ToRadians(rpar.Rotate);
                        float cos = MathHelper.Cos(rad);
                        float sin = MathHelper.Sin(rad);
                        float matrixm00 = cos * scale.X;
                        float matirxm01 = -sin * scale.Y;
                        float matrixm10 = sin * scale.X;
                        float matrixm11 = cos * scale.Y;

                        // u1 stays with px and v1 with py on every corner, so the texture turns
                        // with the quad rather than sliding across it.
                        float u1 = sframe.U1;
                        float v1 = sframe.V1;
                        float u2 = sframe.U2;
                        float v2 = sframe.V2;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        // The corners continue round the quad: (px, py), (pZ, py), then (pZ, pW).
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
