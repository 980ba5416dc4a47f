#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1294344.cs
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
    /// Draws each particle as an axis-aligned textured quad from frame 0 of the sheet, with all
    /// four channels of the layer colour scaled by the particle's own ColorR, ColorG, ColorB and
    /// ColorA.
    /// </summary>
    public class LayerRenderer1294344 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// The particle bytes must hold at least ParticlesCount records, as they are read by index
        /// with no bounds check; a count of zero writes nothing.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            // Converted once per call; sourcecolor starts as White, but every channel is replaced
            // for each particle before use.
            ColorF colorf = new ColorF(color);
            ColorF sourcecolor = ColorF.White;
            // This layout has to match the VertexPosition2DColorFTexture cast below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorFTexture.IntType);
            // The array is pinned only while the raw pointer is in use.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1294344* particlePtr= (Particle1294344*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // There are at most 10922 particles per batch, so 25000 particles give 10922,
                    // 10922 and 3156; pIndex runs on across batches.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // Each particle writes four vertices, so this block takes 4 * max entries.
                    VertexPosition2DColorFTexture* vertexArray = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1294344 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                        // Each channel is a product; layer green 1.0 with ColorG 0.25 gives 0.25.
                        sourcecolor.R = colorf.R * rpar.ColorR;
                        sourcecolor.G = colorf.G * rpar.ColorG;
                        sourcecolor.B = colorf.B * rpar.ColorB;
                        sourcecolor.A = colorf.A * rpar.ColorA;
                      
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        // Both use SizeX, giving a square quad; SizeX 32 with InverseWidth 1/64
                        // makes sizeX 0.5.
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // Edges from the centre, shifted by the frame Offset: with zero Offset,
                        // SourceWidth 64 and sizeX 0.5, px is -16 and pZ is 16.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The centre is the render position plus the emit position plus the
                        // particle position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // With no rotation only scale applies, so a corner lands at (x + scale.X *
                        // local x, y + scale.Y * local y).
                        float matrixm00 = 1F * scale.X;
                        float matirxm01 = -0F * scale.Y;
                        float matrixm10 = 0F * scale.X;
                        float matrixm11 = 1F * scale.Y;

                        // u1 stays with px and v1 with py on all four corners, so the frame keeps
                        // its orientation.
                        float u1 = sframe.U1;
                        float v1 = sframe.V1;
                        float u2 = sframe.U2;
                        float v2 = sframe.V2;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        // The corners go on round the quad: (px, py), (pZ, py), then (pZ, pW).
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
