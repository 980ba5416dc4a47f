#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer5636104.cs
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
    /// Draws each particle as a rotated, scaled textured quad whose sprite frame is chosen from the
    /// particle's Frame value, coloured by the layer colour with its alpha scaled by the particle's
    /// ColorA.
    /// </summary>
    public class LayerRenderer5636104 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// ParticlesData must hold at least ParticlesCount particle records, since they are read by
        /// index with no bounds check; a count of zero writes nothing.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            // Converted once. sourcecolor is reused, so only A changes per particle and R, G and B
            // keep the layer colour's values.
            ColorF colorf = new ColorF(color);
            ColorF sourcecolor = colorf;
            // This layout must match the VertexPosition2DColorFTexture cast below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
            // Pinning keeps the array from moving while the raw pointer is in use.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle5636104* particlePtr= (Particle5636104*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // Batches carry at most 10922 particles, so 25000 split into 10922, 10922 and
                    // 3156; pIndex continues from batch to batch.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // Four vertices are written per particle, 4 * max entries in all.
                    VertexPosition2DColorFTexture* vertexArray = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(max).ToPointer();
                    // The frame count and its inverse are read once per batch and shared by every
                    // particle in it.
                    int frameCount = sframeSheet.FrameCount;
                    double inverseFrameCount = sframeSheet.InverseFrameCount;
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle5636104 rpar = particlePtr[pIndex];

                        // The cast truncates Frame toward zero, so -1.5 becomes -1, and the result
                        // is wrapped by the frame count; the check below shifts a negative index
                        // up, so with 5 frames -3 becomes 2.
                        int sframeIndex = MathHelper.Mod((int)rpar.Frame, frameCount, inverseFrameCount);
                        if (sframeIndex < 0) sframeIndex += frameCount;
                        SpriteFrame sframe = sframeSheet.FrameArray[sframeIndex];
                        // Layer alpha 0.5 with ColorA 0.4 gives a vertex alpha of 0.2.
                        sourcecolor.A = colorf.A * rpar.ColorA;
                      
                        // Both factors come from SizeX, so the quad is square; because they use
                        // the chosen frame's InverseWidth and InverseHeight, frames of different
                        // sizes still fill the same square.
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // With zero Offset, SourceWidth 64 and sizeX 0.5, px is -16 and pZ is 16;
                        // a non-zero frame Offset shifts both edges.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The centre is the render position plus the emit position plus the
                        // particle position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // Rotate is in degrees and acts after the per-axis scale; at 90 degrees,
                        // corner (px, pW) lands near (x - scale.Y * pW, y + scale.X * px).
                        float rad = MathHelper.ToRadians(rpar.Rotate);
                        float cos = MathHelper.Cos(rad);
                        float sin = MathHelper.Sin(rad);
                        float matrixm00 = cos * scale.X;
                        float matirxm01 = -sin * scale.Y;
                        float matrixm10 = sin * scale.X;
                        float matrixm11 = cos * scale.Y;

                        // The UVs come from the chosen frame, so each particle shows its own cell
                        // of the texture, with u1 kept on px and v1 on py.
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
