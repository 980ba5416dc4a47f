/*
 * Writes textured, coloured quads straight into vertex memory taken from a render buffer chosen
 * through the BatchStateManager. Begin or BeginBatch must run first, to select that buffer for the
 * 2D position, colour and texture layout. BeginBatch and PrepareNextBatch prepare the buffer for a
 * texture and a quad count. Every Add method then asks AllocBuffer for space and fills it through
 * a raw pointer, four vertices per quad. Each corner lands at the position plus the 2x2 matrix A B
 * C D applied to the corner minus the origin, so one path covers translation, rotation, scale and
 * skew.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Batching
{
    public class QuadBatch : IQuadBatch
    {
        // Fields

        private readonly BatchStateManager _batcher;
        /// <summary>
        /// This is null until Begin or BeginBatch runs; RenderSupport and every Add method
        /// dereference it.
        /// </summary>
        private IQuadRenderBuffer _renderBuffer;


        // Constructors

        public QuadBatch(BatchStateManager batcher)
        {
            _batcher = batcher;
        }


        // Methods

        public RenderSupport RenderSupport
        {
            get { return _renderBuffer.RenderSupport; }
        }

        /// <summary>
        /// Selects the buffer without preparing it for a texture; BeginBatch does both.
        /// </summary>
        public void Begin()
        {
            _renderBuffer = _batcher.UseQuadRenderBuffer(LayoutPosition2DColorTexture.IntType);
        }

        public void BeginBatch(Texture2D texture, int quadCount)
        {
            _renderBuffer = _batcher.UseQuadRenderBuffer(LayoutPosition2DColorTexture.IntType);
            _renderBuffer.PrepareBuffer(texture, quadCount);
        }

        /// <summary>
        /// Reuses the buffer chosen by the last Begin or BeginBatch, so one of them must have run
        /// first.
        /// </summary>
        public void PrepareNextBatch(Texture2D texture, int quadCount)
        {
            _renderBuffer.PrepareBuffer(texture, quadCount);
        }

        /// <summary>
        /// Reads glyphs[offset] through glyphs[offset + count - 1] and allocates count quads. The
        /// pointer writes have no bounds check, so exactly count quads of space must come back.
        /// Corners go in the order (X1,Y2), (X1,Y1), (X2,Y1), (X2,Y2) with matching UVs. Example:
        /// glyph X1=2, Y1=3, X2=6, Y2=9, origin (1,1), identity matrix and position (10,20) give
        /// (11,28), (11,22), (15,22), (15,28).
        /// </summary>
        public unsafe void AddGlyphs(RenderQuad[] glyphs, int offset, int count,
            Vector2D position, Vector2D origin, Matrix2D transform, Color color)
        {
            float positionX = position.X;
            float positionY = position.Y;

            var buffer = (VertexPosition2DColorTexture*) _renderBuffer.AllocBuffer(count);

            // From here on, count holds the exclusive end index rather than a length.
            count += offset;
            while (offset < count)
            {
                RenderQuad glyph = glyphs[offset++];

                // The origin is subtracted before the matrix is applied, so rotation and scale
                // pivot about the origin, and the origin itself lands on position.
                float glyphX1 = -origin.X + glyph.X1;
                float glyphY1 = -origin.Y + glyph.Y1;
                float glyphX2 = -origin.X + glyph.X2;
                float glyphY2 = -origin.Y + glyph.Y2;
                float u1 = glyph.U1;
                float v1 = glyph.V1;
                float u2 = glyph.U2;
                float v2 = glyph.V2;


                buffer->Position.X = positionX + ((transform.A * glyphX1) + (transform.B * glyphY2));
                buffer->Position.Y = positionY + ((transform.C * glyphX1) + (transform.D * glyphY2));
                buffer->TextureCoordinates.X = u1;
                buffer->TextureCoordinates.Y = v2;
                buffer->Color = color;
                ++buffer;

                buffer->Position.X = positionX + ((transform.A * glyphX1) + (transform.B * glyphY1));
                buffer->Position.Y = positionY + ((transform.C * glyphX1) + (transform.D * glyphY1));
                buffer->TextureCoordinates.X = u1;
                buffer->TextureCoordinates.Y = v1;
                buffer->Color = color;
                ++buffer;

                buffer->Position.X = positionX + ((transform.A * glyphX2) + (transform.B * glyphY1));
                buffer->Position.Y = positionY + ((transform.C * glyphX2) + (transform.D * glyphY1));
                buffer->TextureCoordinates.X = u2;
                buffer->TextureCoordinates.Y = v1;
                buffer->Color = color;
                ++buffer;

                buffer->Position.X = positionX + ((transform.A * glyphX2) + (transform.B * glyphY2));
                buffer->Position.Y = positionY + ((transform.C * glyphX2) + (transform.D * glyphY2));
                buffer->TextureCoordinates.X = u2;
                buffer->TextureCoordinates.Y = v2;
                buffer->Color = color;
                ++buffer;
            }
        }

        /// <summary>
        /// Runs layersCount passes over the same index range, layer 0 first, and allocates
        /// layersCount * count quads up front. Example: layersCount 2, offset 3 and count 4 write
        /// glyphs[0,3..6] and then glyphs[1,3..6], eight quads in all.
        /// </summary>
        public unsafe void AddGlyphs(RenderQuad[,] glyphs, int offset, int count, int layersCount,
            Vector2D position, Vector2D origin, Matrix2D transform, Color color)
        {
            float positionX = position.X;
            float positionY = position.Y;

            var buffer = (VertexPosition2DColorTexture*) _renderBuffer.AllocBuffer(layersCount * count);

            count += offset;
            for (int i = 0; i < layersCount; ++i)
            {
                // Each layer restarts at the same offset, because count now holds the end index.
                int index = offset;
                while (index < count)
                {
                    RenderQuad glyph = glyphs[i, index++];

                    float glyphX1 = -origin.X + glyph.X1;
                    float glyphY1 = -origin.Y + glyph.Y1;
                    float glyphX2 = -origin.X + glyph.X2;
                    float glyphY2 = -origin.Y + glyph.Y2;
                    float u1 = glyph.U1;
                    float v1 = glyph.V1;
                    float u2 = glyph.U2;
                    float v2 = glyph.V2;


                    buffer->Position.X = positionX + ((transform.A * glyphX1) + (transform.B * glyphY2));
                    buffer->Position.Y = positionY + ((transform.C * glyphX1) + (transform.D * glyphY2));
                    buffer->TextureCoordinates.X = u1;
                    buffer->TextureCoordinates.Y = v2;
                    buffer->Color = color;
                    ++buffer;

                    buffer->Position.X = positionX + ((transform.A * glyphX1) + (transform.B * glyphY1));
                    buffer->Position.Y = positionY + ((transform.C * glyphX1) + (transform.D * glyphY1));
                    buffer->TextureCoordinates.X = u1;
                    buffer->TextureCoordinates.Y = v1;
                    buffer->Color = color;
                    ++buffer;

                    buffer->Position.X = positionX + ((transform.A * glyphX2) + (transform.B * glyphY1));
                    buffer->Position.Y = positionY + ((transform.C * glyphX2) + (transform.D * glyphY1));
                    buffer->TextureCoordinates.X = u2;
                    buffer->TextureCoordinates.Y = v1;
                    buffer->Color = color;
                    ++buffer;

                    buffer->Position.X = positionX + ((transform.A * glyphX2) + (transform.B * glyphY2));
                    buffer->Position.Y = positionY + ((transform.C * glyphX2) + (transform.D * glyphY2));
                    buffer->TextureCoordinates.X = u2;
                    buffer->TextureCoordinates.Y = v2;
                    buffer->Color = color;
                    ++buffer;
                }
            }
        }

        /// <summary>
        /// The frame's Offset is taken off the origin, which moves the quad by that offset; its
        /// size comes from SourceWidth and SourceHeight. Example: origin (16,16) and Offset (4,2)
        /// give corners from (-12,-14) to (-12+SourceWidth, -14+SourceHeight) before the matrix and
        /// position apply.
        /// </summary>
        public unsafe void AddSprite(SpriteFrame frame, Vector2D position, Vector2D origin,
            Matrix2D transform, Color color)
        {
            origin.X -= frame.Offset.X;
            origin.Y -= frame.Offset.Y;
            float positionX = position.X;
            float positionY = position.Y;

            var buffer = (VertexPosition2DColorTexture*) _renderBuffer.AllocBuffer(1);


            float frameX1 = -origin.X;
            float frameY1 = -origin.Y;
            float frameX2 = -origin.X + frame.SourceWidth;
            float frameY2 = -origin.Y + frame.SourceHeight;
            float u1 = frame.U1;
            float v1 = frame.V1;
            float u2 = frame.U2;
            float v2 = frame.V2;

            buffer->Position.X = positionX + ((transform.A * frameX1) + (transform.B * frameY2));
            buffer->Position.Y = positionY + ((transform.C * frameX1) + (transform.D * frameY2));
            buffer->TextureCoordinates.X = u1;
            buffer->TextureCoordinates.Y = v2;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A * frameX1) + (transform.B * frameY1));
            buffer->Position.Y = positionY + ((transform.C * frameX1) + (transform.D * frameY1));
            buffer->TextureCoordinates.X = u1;
            buffer->TextureCoordinates.Y = v1;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A * frameX2) + (transform.B * frameY1));
            buffer->Position.Y = positionY + ((transform.C * frameX2) + (transform.D * frameY1));
            buffer->TextureCoordinates.X = u2;
            buffer->TextureCoordinates.Y = v1;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A * frameX2) + (transform.B * frameY2));
            buffer->Position.Y = positionY + ((transform.C * frameX2) + (transform.D * frameY2));
            buffer->TextureCoordinates.X = u2;
            buffer->TextureCoordinates.Y = v2;
            buffer->Color = color;
        }

        /// <summary>
        /// UVs come from srcRect in texels, multiplied by the texture's InverseWidth and
        /// InverseHeight. The quad sits at destRect's corner with destRect's size, so the source
        /// region is stretched to fit. Example: with InverseWidth 1/256, srcRect X 64 and Width 32
        /// give u1 0.25 and u2 0.375.
        /// </summary>
        public unsafe void AddTexture(Texture2D texture, RectangleF destRect, Rectangle srcRect,
            Vector2D origin, Matrix2D transform, Color color)
        {
            float u1 = srcRect.X*texture.InverseWidth;
            float v1 = srcRect.Y*texture.InverseHeight;
            float u2 = (srcRect.X + srcRect.Width)*texture.InverseWidth;
            float v2 = (srcRect.Y + srcRect.Height)*texture.InverseHeight;

            var buffer = (VertexPosition2DColorTexture*) _renderBuffer.AllocBuffer(1);
            float positionX = destRect.X;
            float positionY = destRect.Y;
            float textureX1 = -origin.X;
            float textureY1 = -origin.Y;
            float textureX2 = -origin.X + destRect.Width;
            float textureY2 = -origin.Y + destRect.Height;


            buffer->Position.X = positionX + ((transform.A*textureX1) + (transform.B*textureY2));
            buffer->Position.Y = positionY + ((transform.C*textureX1) + (transform.D*textureY2));
            buffer->TextureCoordinates.X = u1;
            buffer->TextureCoordinates.Y = v2;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A*textureX1) + (transform.B*textureY1));
            buffer->Position.Y = positionY + ((transform.C*textureX1) + (transform.D*textureY1));
            buffer->TextureCoordinates.X = u1;
            buffer->TextureCoordinates.Y = v1;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A*textureX2) + (transform.B*textureY1));
            buffer->Position.Y = positionY + ((transform.C*textureX2) + (transform.D*textureY1));
            buffer->TextureCoordinates.X = u2;
            buffer->TextureCoordinates.Y = v1;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A*textureX2) + (transform.B*textureY2));
            buffer->Position.Y = positionY + ((transform.C*textureX2) + (transform.D*textureY2));
            buffer->TextureCoordinates.X = u2;
            buffer->TextureCoordinates.Y = v2;
            buffer->Color = color;
        }

        /// <summary>
        /// Places the quad exactly as AddTexture does, but the UVs are passed in directly, so no
        /// texture is involved in this call.
        /// </summary>
        public unsafe void AddQuad(RectangleF destRect, float u1, float v1, float u2, float v2,
            Vector2D origin, Matrix2D transform, Color color)
        {
            float positionX = destRect.X;
            float positionY = destRect.Y;
            float textureX1 = -origin.X;
            float textureY1 = -origin.Y;
            float textureX2 = -origin.X + destRect.Width;
            float textureY2 = -origin.Y + destRect.Height;

            var buffer = (VertexPosition2DColorTexture*) _renderBuffer.AllocBuffer(1);

            buffer->Position.X = positionX + ((transform.A * textureX1) + (transform.B * textureY2));
            buffer->Position.Y = positionY + ((transform.C * textureX1) + (transform.D * textureY2));
            buffer->TextureCoordinates.X = u1;
            buffer->TextureCoordinates.Y = v2;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A * textureX1) + (transform.B * textureY1));
            buffer->Position.Y = positionY + ((transform.C * textureX1) + (transform.D * textureY1));
            buffer->TextureCoordinates.X = u1;
            buffer->TextureCoordinates.Y = v1;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A * textureX2) + (transform.B * textureY1));
            buffer->Position.Y = positionY + ((transform.C * textureX2) + (transform.D * textureY1));
            buffer->TextureCoordinates.X = u2;
            buffer->TextureCoordinates.Y = v1;
            buffer->Color = color;
            ++buffer;

            buffer->Position.X = positionX + ((transform.A * textureX2) + (transform.B * textureY2));
            buffer->Position.Y = positionY + ((transform.C * textureX2) + (transform.D * textureY2));
            buffer->TextureCoordinates.X = u2;
            buffer->TextureCoordinates.Y = v2;
            buffer->Color = color;
        }

        /// <summary>
        /// Copies prebuilt vertices, four per quad, always starting at vertices[0], so the array
        /// needs at least 4 * quadsCount entries. Each position is shifted by the origin, put
        /// through the matrix and placed at dest. UVs are copied unchanged.
        /// </summary>
        public unsafe void AddQuads(VertexPosition2DColorTexture[] vertices, int quadsCount,
            Vector2D dest, Vector2D origin, Matrix2D transform, Color color)
        {
            var buffer = (VertexPosition2DColorTexture*) _renderBuffer.AllocBuffer(quadsCount);
            float positionX = dest.X;
            float positionY = dest.Y;
            int verticesIndex = 0;

            for (int i = 0; i < quadsCount; ++i)
            {
                VertexPosition2DColorTexture v = vertices[verticesIndex++];
                float srcX = v.Position.X - origin.X;
                float srcY = v.Position.Y - origin.Y;

                buffer->Position.X = positionX + ((transform.A*srcX) + (transform.B*srcY));
                buffer->Position.Y = positionY + ((transform.C*srcX) + (transform.D*srcY));
                // The tint is multiplied with this vertex's own colour, and the result is written
                // straight into the output vertex.
                Color.Multiply(ref color, ref v.Color, out buffer->Color);
                buffer->TextureCoordinates = v.TextureCoordinates;
                ++buffer;

                v = vertices[verticesIndex++];
                srcX = v.Position.X - origin.X;
                srcY = v.Position.Y - origin.Y;

                buffer->Position.X = positionX + ((transform.A*srcX) + (transform.B*srcY));
                buffer->Position.Y = positionY + ((transform.C*srcX) + (transform.D*srcY));
                Color.Multiply(ref color, ref v.Color, out buffer->Color);
                buffer->TextureCoordinates = v.TextureCoordinates;
                ++buffer;

                v = vertices[verticesIndex++];
                srcX = v.Position.X - origin.X;
                srcY = v.Position.Y - origin.Y;

                buffer->Position.X = positionX + ((transform.A*srcX) + (transform.B*srcY));
                buffer->Position.Y = positionY + ((transform.C*srcX) + (transform.D*srcY));
                Color.Multiply(ref color, ref v.Color, out buffer->Color);
                buffer->TextureCoordinates = v.TextureCoordinates;
                ++buffer;

                v = vertices[verticesIndex++];
                srcX = v.Position.X - origin.X;
                srcY = v.Position.Y - origin.Y;

                buffer->Position.X = positionX + ((transform.A*srcX) + (transform.B*srcY));
                buffer->Position.Y = positionY + ((transform.C*srcX) + (transform.D*srcY));
                Color.Multiply(ref color, ref v.Color, out buffer->Color);
                buffer->TextureCoordinates = v.TextureCoordinates;
                ++buffer;
            }
        }
    }
}
