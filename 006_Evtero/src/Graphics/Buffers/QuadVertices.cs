/*
 * Holds one unit quad of four vertices in a static vertex buffer and uploads it again when the
 * graphics context is ready again.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Graphics.Buffers
{
    public class QuadVertices : GraphicsObject
    {
        readonly VertexPosition2DTexture[] _vertices;
        public readonly VertexBuffer VertexBuffer;

        public QuadVertices(IGraphicsDevice device) : base(device)
        {
            VertexBuffer = device.CreateVertexBuffer(Marshal.SizeOf(typeof(VertexPosition2DTexture)), 4,
                                                     BufferUsage.Static);
            _vertices = new VertexPosition2DTexture[4];
            // The corners run (0,1), (0,0), (1,0), (1,1), with texture coordinates equal to
            // positions. With the index pattern 0,1,2 and 0,2,3, the two triangles cover the unit
            // square and stretch the full texture across it.
            _vertices[0].Position = new Vector2D(0f, 1f);
            _vertices[0].TextureCoordinates = new Vector2D(0f, 1f);
            _vertices[1].Position = new Vector2D(0f, 0f);
            _vertices[1].TextureCoordinates = new Vector2D(0f, 0f);
            _vertices[2].Position = new Vector2D(1f, 0f);
            _vertices[2].TextureCoordinates = new Vector2D(1f, 0f);
            _vertices[3].Position = new Vector2D(1f, 1f);
            _vertices[3].TextureCoordinates = new Vector2D(1f, 1f);
            Init();
        }


        unsafe void Init()
        {
            fixed (VertexPosition2DTexture* pointer = _vertices)
                VertexBuffer.SetData(new IntPtr(pointer), 4);
        }

        protected override void OnContextLost()
        {

        }

        protected override void OnContextReady()
        {
            // Restores the device object before uploading the four vertices again.
            VertexBuffer.ContextReady();
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                VertexBuffer.Dispose();
            base.Dispose(disposing);
        }
    }
}
