#region File Description
//-----------------------------------------------------------------------------
// LayerRenderer1310792.cs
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
    /// Draws each particle as a rotated, scaled textured quad from frame 0 of the sheet, with all
    /// vertices coloured by the single colour passed to Render.
    /// </summary>
    public class LayerRenderer1310792 : LayerRenderer
    {
        #region Graphics Methods
        /// <summary>
        /// The particle bytes must hold ParticlesCount records, since they are read by index
        /// without bounds checks; when the count is zero, nothing is drawn.
        /// </summary>
        public override unsafe void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color,
            BatchStateManager batchStateManager)
        {
            SpriteFrameSheet sframeSheet = particleLayer.SpriteFrameSheet;
            if (sframeSheet == null) return;
            Texture2D texture = sframeSheet.Texture;
            int remainingParticles = particleLayer.ParticlesCount;
            Color sourcecolor = color;
            // This layout has to agree with the VertexPosition2DColorTexture cast below.
            IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer(Evtero.Graphics.VertexLayout.LayoutPosition2DColorTexture.IntType);
            // The array is pinned while raw pointers into it are in use.
            fixed (Byte* ptr = particleLayer.ParticlesData)
            {
                Particle1310792* particlePtr= (Particle1310792*)ptr;
                int pIndex = 0;
                while (remainingParticles > 0)
                {
                    // Batches take at most 10922 particles; 25000 particles become 10922, 10922
                    // and 3156, and pIndex runs on between batches.
                    int max = remainingParticles > 10922 ? 10922 : remainingParticles;
                    remainingParticles -= max;
                    buffer.PrepareBuffer(texture, max);
                    // The loop writes four vertices per particle, filling 4 * max entries.
                    VertexPosition2DColorTexture* vertexArray = (VertexPosition2DColorTexture*)buffer.AllocBuffer(max).ToPointer();
                    for (int refIndex = pIndex + max; pIndex < refIndex; ++pIndex)
                    {
                        Particle1310792 rpar = particlePtr[pIndex];

                        SpriteFrame sframe = sframeSheet.FrameArray[0];
                      
                        // Both factors come from SizeX, so the quad is square; SizeX 32 at
                        // InverseWidth 1/64 gives 0.5.
                        float sizeX = rpar.SizeX * sframe.InverseWidth;
                        float sizeY = rpar.SizeX * sframe.InverseHeight;

                        float halfSizeX = rpar.SizeX * (1F / 2F);
                        float halfSizeY = halfSizeX;
                        // The edges sit relative to the centre and are shifted by the frame
                        // Offset; with zero Offset, SourceWidth 64 and sizeX 0.5, they run from
                        // -16 to 16.
                        float px = -halfSizeX + (sframe.Offset.X * sizeX);
                        float py = -halfSizeY + (sframe.Offset.Y * sizeY);
                        float pZ = -halfSizeX + (sframe.SourceWidth * sizeX) + (sframe.Offset.X * sizeX);
                        float pW = -halfSizeY + (sframe.SourceHeight * sizeY) + (sframe.Offset.Y * sizeY);

                        // The centre is the render position plus the emit position plus the
                        // particle position.
                        float x = position.X + rpar.EmitPosition.X + rpar.Position.X;
                        float y = position.Y + rpar.EmitPosition.Y + rpar.Position.Y;

                        // Rotate is in degrees, so 180 gives cos -1 and sin about 0, and a scaled
                        // corner is mirrored through the centre; scale acts on the local axes
                        // before the rotation.
                        float rad = MathHelper.ToRadians(rpar.Rotate);
                        float cos = MathHelper.Cos(rad);
                        float sin = MathHelper.Sin(rad);
                        float matrixm00 = cos * scale.X;
                        float matirxm01 = -sin * scale.Y;
                        float matrixm10 = sin * scale.X;
                        float matrixm11 = cos * scale.Y;

                        // Each corner keeps its own UV (u1 with px, v1 with py), so the texture
                        // rotates along with the quad.
                        float u1 = sframe.U1;
                        float v1 = sframe.V1;
                        float u2 = sframe.U2;
                        float v2 = sframe.V2;
                        (*vertexArray).Position.X = x + (matrixm00 * px + matirxm01 * pW);
                        (*vertexArray).Position.Y = y + (matrixm10 * px + matrixm11 * pW);
                        (*vertexArray).TextureCoordinates.X = u1;
                        (*vertexArray).TextureCoordinates.Y = v2;
                        (*vertexArray).Color = sourcecolor;
                        // The following corners are (px, py), (pZ, py) and (pZ, pW).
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
