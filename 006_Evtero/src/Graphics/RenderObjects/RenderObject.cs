using Evtero.Graphics.Buffers;
using Evtero.Graphics.Primitives;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.RenderObjects
{
    /// <summary>
    /// Index and vertex buffers on the device holding one primitive, drawn whole by an
    /// IRenderObjectBuffer.
    /// </summary>
    public class RenderObject : Disposable
    {
        public readonly PrimitiveType PrimitiveType;
        public readonly LayoutDescription LayoutDescription;
        public readonly IndexBuffer IndexBuffer;
        public readonly VertexBuffer VertexBuffer;

        public RenderObject(IGraphicsDevice device, PrimitiveType primitiveType, LayoutDescription layoutDescription,
            int indexCount, int vertexCount, BufferUsage vertexUsage)
        {
            PrimitiveType = primitiveType;
            LayoutDescription = layoutDescription;
            IndexBuffer = device.CreateIndexBuffer(IndexSize.UnsignedShort, indexCount, BufferUsage.Static);
            VertexBuffer = device.CreateVertexBuffer(layoutDescription.Stride[0], vertexCount, vertexUsage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IndexBuffer.Dispose();
                VertexBuffer.Dispose();
            }
        }
    }

    /// <summary>
    /// Keeps a primitive together with its render object; Upload copies the primitive's current
    /// vertices to the device again.
    /// </summary>
    public abstract class PrimitiveRenderObject<T> : Disposable where T : struct
    {
        protected readonly AbstractPrimitive<T> Primitive;
        public readonly RenderObject RenderObject;

        protected PrimitiveRenderObject(IGraphicsDevice device, AbstractPrimitive<T> primitive, BufferUsage vertexUsage)
        {
            Primitive = primitive;
            RenderObject = new RenderObject(device, primitive.PrimitiveType, primitive.LayoutDescription,
                primitive.Indices.Length, primitive.Vertices.Length, vertexUsage);
            RenderObject.IndexBuffer.SetData(primitive.Indices, primitive.Indices.Length);
            Upload();
        }

        protected void Upload()
        {
            RenderObject.VertexBuffer.SetData(Primitive.Vertices, Primitive.Vertices.Length);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                RenderObject.Dispose();
        }
    }

    public class RayCastRenderObject : PrimitiveRenderObject<VertexPosition2DTexture>
    {
        public RayCastRenderObject(IGraphicsDevice device, LightGeomerty geometry)
            : base(device, new RayCast(geometry), BufferUsage.Dynamic)
        {
        }

        public void SetCastCenter(Vector2D center)
        {
            ((RayCast)Primitive).SetCastCenter(center);
            Upload();
        }
    }

    public class ReverseRayCastRenderObject : PrimitiveRenderObject<VertexPosition2DTexture>
    {
        public ReverseRayCastRenderObject(IGraphicsDevice device, LightGeomerty geometry)
            : base(device, new ReverseRayCast(geometry), BufferUsage.Dynamic)
        {
        }

        public void SetCastCenter(Vector2D center)
        {
            ((ReverseRayCast)Primitive).SetCastCenter(center);
            Upload();
        }
    }

    public class ScanLineRenderObject : PrimitiveRenderObject<VertexPosition2DTexture>
    {
        public ScanLineRenderObject(IGraphicsDevice device, Size size)
            : base(device, new ScanLine(size), BufferUsage.Static)
        {
        }
    }
}
