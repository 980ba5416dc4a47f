/*
 * Renders every particle of a layer as a rotated, textured square quad in the batch's quad buffer,
 * all using the first frame of the layer's sprite sheet. Render reinterprets the pinned particle
 * bytes as Particle1441864 records and processes them in chunks. In each chunk, PrepareBuffer is
 * given the sheet's texture, AllocBuffer reserves room, and the loop writes four vertices per
 * particle. Each quad's corner offsets are scaled by the caller's scale, rotated by the particle's
 * own angle, and added to the caller's position plus the particle's emit and current positions.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using VertexLayout = Evtero.Graphics.VertexLayout;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Renderer for particles with <see cref="Particle1441864"/>.
    /// </summary>
    public class LayerRenderer1441864 : LayerRenderer
    {
        public override void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, BatchStateManager batchStateManager)
        {
            var frameSheet = particleLayer.SpriteFrameSheet;
            // A layer with no sprite sheet is skipped entirely.
            if (frameSheet == null)
                return;
            var texture = frameSheet.Texture;
            var particlesCount = particleLayer.ParticlesCount;
            var colorF = new ColorF(color);
            var transientColor = colorF;
            var buffer = batchStateManager.UseQuadRenderBuffer(VertexLayout.LayoutPosition2DColorFTexture.IntType);
            unsafe
            {
                // ParticlesData is pinned for as long as these pointers are used, and it must
                // contain ParticlesCount consecutive records.
                fixed (byte* ptrFirst = particleLayer.ParticlesData)
                {
                    var ptrCurr = (Particle1441864*)ptrFirst;
                    var index = 0;
                    while (particlesCount > 0)
                    {
                        // Chunks hold up to 10922 particles and share one index, so 20000
                        // particles are written as indices 0 to 10921, then 10922 to 19999.
                        var count = particlesCount > 10922 ? 10922 : particlesCount;
                        particlesCount -= count;
                        buffer.PrepareBuffer(texture, count);
                        var vertices = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(count);
                        for (var last = index + count; index < last; index++) 
                        {
                            var particle = ptrCurr[index];
                            var frame = frameSheet.FrameArray[0];
                            // R, G and B keep the layer colour, and the alpha is the layer alpha
                            // scaled by ColorA.
                            transientColor.A = colorF.A * particle.ColorA;
                            // wScale and hScale both come from SizeX, which keeps the quad square
                            // before rotation.
                            var wScale = particle.SizeX * frame.InverseWidth;
                            var hScale = particle.SizeX * frame.InverseHeight;
                            var wHalf = particle.SizeX * 0.5f;
                            var hHalf = wHalf;
                            var left = -wHalf + frame.Offset.X * wScale;
                            var top = -hHalf + frame.Offset.Y * hScale;
                            var right = -wHalf + frame.SourceWidth * wScale + frame.Offset.X * wScale;
                            var bottom = -hHalf + frame.SourceHeight * hScale + frame.Offset.Y * hScale;
                            var posX = position.X + particle.EmitPosition.X + particle.Position.X;
                            var posY = position.Y + particle.EmitPosition.Y + particle.Position.Y;
                            // Rotate is passed through ToRadians before Cos and Sin, so it is read
                            // as degrees.
                            var angle = MathHelper.ToRadians(particle.Rotate);
                            var cosAngle = MathHelper.Cos(angle);
                            var sinAngle = MathHelper.Sin(angle);
                            // These four products are the rotation matrix applied after the
                            // caller's scale. With Rotate 90 and a scale of 1, cos is about 0 and
                            // sin about 1, so corner (left, bottom) lands near (minus bottom,
                            // left) from the particle position.
                            var cosFin = cosAngle * scale.X;
                            var sinFin = -sinAngle * scale.Y;
                            var cosAngle2 = sinAngle * scale.X;
                            var sinFin2 = cosAngle * scale.Y;
                            var u1 = frame.U1;
                            var v1 = frame.V1;
                            var u2 = frame.U2;
                            var v2 = frame.V2;
                            // The corner order is left-bottom, left-top, right-top, right-bottom.
                            // Each corner is rotated with the same four factors and paired with
                            // U1/V2, U1/V1, U2/V1 and U2/V2.
                            vertices->Position.X = posX + (cosFin * left + sinFin * bottom);
                            vertices->Position.Y = posY + (cosAngle2 * left + sinFin2 * bottom);
                            vertices->TextureCoordinates.X = u1;
                            vertices->TextureCoordinates.Y = v2;
                            vertices->Color = transientColor;
                            vertices++;
                            vertices->Position.X = posX + (cosFin * left + sinFin * top);
                            vertices->Position.Y = posY + (cosAngle2 * left + sinFin2 * top);
                            vertices->TextureCoordinates.X = u1;
                            vertices->TextureCoordinates.Y = v1;
                            vertices->Color = transientColor;
                            vertices++;
                            vertices->Position.X = posX + (cosFin * right + sinFin * top);
                            vertices->Position.Y = posY + (cosAngle2 * right + sinFin2 * top);
                            vertices->TextureCoordinates.X = u2;
                            vertices->TextureCoordinates.Y = v1;
                            vertices->Color = transientColor;
                            vertices++;
                            vertices->Position.X = posX + (cosFin * right + sinFin * bottom);
                            vertices->Position.Y = posY + (cosAngle2 * right + sinFin2 * bottom);
                            vertices->TextureCoordinates.X = u2;
                            vertices->TextureCoordinates.Y = v2;
                            vertices->Color = transientColor;
                            vertices++;
                        }
                    }
                }
            }
        }
    }
}
