#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1097736.cs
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
    /// Draws each particle as an axis-aligned textured quad from frame 0 of the sheet, with a
    /// per-particle tint: the layer colour's red and green are scaled by the particle's ColorR and
    /// ColorG, while blue and alpha come straight from the layer colour.
    /// </summary>
    public class LayerRenderer1097736 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// Reads ParticlesCount records from ParticlesData by index without bounds checks, so the
        /// array must be at least that long; a count of zero writes nothing.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            // The layer colour is converted once; sourcecolor starts as White, but all four
            // channels are overwritten for each particle before any vertex uses it.
            ColorF colorf = new ColorF(color);
            ColorF sourcecolor = ColorF.White;
            // This layout must match the VertexPosition2DColorFTexture cast below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
            // The array stays pinned only while raw pointers into it are in use.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1097736* particlePtr= (Particle1097736*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // Each batch holds at most 10922 particles, so 25000 particles become 10922,
                    // 10922 and 3156; pIndex continues across batches.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // The loop writes four vertices per particle, 4 * max entries in all.
                    VertexPosition2DColorFTexture* vertexArray = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1097736 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                        // With layer red 0.8 and ColorR 0.5, the vertex red is 0.4.
                        sourcecolor.R = colorf.R * rpar.ColorR;
                        sourcecolor.G = colorf.G * rpar.ColorG;
                        sourcecolor.B = colorf.B;
                        sourcecolor.A = colorf.A;
                      
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        // Both factors use SizeX, so the quad is square; SizeX 32 with
                        // InverseWidth 1/64 gives sizeX 0.5.
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // Edges relative to the centre, shifted by the frame Offset: with zero
                        // Offset, SourceWidth 64 and sizeX 0.5, px is -16 and pZ is 16.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // Centre is the render position plus the emit position plus the particle
                        // position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // No rotation: each corner is just scaled, landing at (x + scale.X * local
                        // x, y + scale.Y * local y).
                        float matrixm00 = 1F * scale.X;
                        float matirxm01 = -0F * scale.Y;
                        float matrixm10 = 0F * scale.X;
                        float matrixm11 = 1F * scale.Y;

                        // u1 goes with px and v1 with py on every corner, so the frame is not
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
                        // The remaining corners follow in order: (px, py), (pZ, py), (pZ, pW).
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
