#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1048648.cs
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
    /// Draws each particle of a layer as an axis-aligned textured quad of four vertices, all tinted
    /// with the colour passed to Render and all cut from frame 0 of the sprite sheet.
    /// </summary>
    public class LayerRenderer1048648 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// ParticlesData must hold at least ParticlesCount particle records, because the loop reads
        /// them by index with no bounds check; a count of zero never enters the batch loop, so
        /// nothing is written.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            Color sourcecolor = color;
            // The layout chosen here must match the VertexPosition2DColorTexture struct the
            // allocated memory is cast to below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorTexture.IntType);
            // Pinning keeps the particle array from moving while raw pointers into it are in use;
            // the pointer is valid only inside this block.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1048648* particlePtr= (Particle1048648*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // Particles go out in batches of at most 10922: 25000 particles give batches
                    // of 10922, 10922 and 3156, and pIndex carries on from one batch into the
                    // next.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // Four vertices are written per particle, so the pointer walks 4 * max entries
                    // of this allocation.
                    VertexPosition2DColorTexture* vertexArray = (VertexPosition2DColorTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1048648 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                      
                        // Both factors start from SizeX, so the quad is square; with SizeX 32 and
                        // InverseWidth 1/64, sizeX is 0.5.
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // px and pZ are the quad's x edges and py and pW its y edges, measured
                        // from the centre and shifted by the frame Offset; with zero Offset,
                        // SourceWidth 64 and sizeX 0.5, px is -16 and pZ is 16.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The quad centre is the render position plus the emit position plus the
                        // particle's own position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // With no rotation the matrix is a pure scale, so a corner lands at (x +
                        // scale.X * local x, y + scale.Y * local y).
                        float matrixm00 = 1F * scale.X;
                        float matirxm01 = -0F * scale.Y;
                        float matrixm10 = 0F * scale.X;
                        float matrixm11 = 1F * scale.Y;

                        // U pairs with the x edge and V with the y edge on every corner (u1 with
                        // px, v1 with py); swapping a pair would mirror the image.
                        float u1 = sframe.U1;
                        float v1 = sframe.V1;
                        float u2 = sframe.U2;
                        float v2 = sframe.V2;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        // The corners continue round the quad: (px, py), then (pZ, py), then (pZ,
                        // pW).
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
