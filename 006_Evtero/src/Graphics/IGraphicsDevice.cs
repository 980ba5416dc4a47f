/*
 * Device contract the renderer works through. It reports readiness and loss through two pairs of
 * events and Status, and it holds pipeline state (program, projection, blend, stencil, rasterizer,
 * index buffer) as settable properties. It also creates states, textures, render targets, buffers
 * and input layouts. Draw calls take a PrimitiveType, a LayoutDescription and a range, while
 * vertex buffers and the render target are supplied through separate setters.
 */
namespace Evtero.Graphics
{
    using System;
    using Buffers;
    using States;
    using VertexLayout;

    public interface IGraphicsDevice : IDisposable
    {
        event Action DeviceReady;
        event Action DeviceLost;

        event Action GraphicsContextualReady;
        event Action GraphicsContextualLost;

        GraphicsDeviceStatus Status { get; }

        ITargetView CurrentTargetView { get; }

        #region State

        AbstractProgram Program { get; set; }

        ProjectionState ProjectionState { get; set; }

        BlendState BlendState { get; set; }

        StencilState StencilState { get; set; }

        RasterizerContext RasterizerContext { get; set; }

        IndexBuffer Indices { get; set; }
        #endregion

        bool CheckFormatSupport(SurfaceFormat format);

        GraphicsDeviceInfo Info { get; }

        FrameStatistic FrameStatistic { get; }

        Texture[] Textures { get; }

        SamplerState[] SamplerStates { get; }

        /// <summary>
        /// The description is an untyped object; T is limited to reference types.
        /// </summary>
        T CreateState<T>(object description) where T : class;

        /// <summary>
        /// One overload takes a format, a size and an IntPtr to data; the other takes a MipmapArray
        /// in place of size and pointer.
        /// </summary>
        T CreateTexture<T>(SurfaceFormat format, int width, int height, bool premultipliedAlpha,IntPtr data) where T : Texture;
        T CreateTexture<T>(SurfaceFormat format, MipmapArray mipmapArray, bool premultipliedAlpha) where T : Texture;

        /// <summary>
        /// Render targets can be created with or without an explicit SurfaceFormat.
        /// </summary>
        T CreateRenderTarget<T>(int width, int height, bool premultiplied) where T : Texture;
        T CreateRenderTarget<T>(SurfaceFormat format, int width, int height, bool premultiplied) where T : Texture;

        IndexBuffer CreateIndexBuffer(IndexSize size, int indexCount, BufferUsage usage);
        VertexBuffer CreateVertexBuffer(int stride, int vertexCount, BufferUsage usage);

        InputLayout CreateInputLayout(LayoutDescription layoutDescription, AbstractProgram program);

        void SetRenderTarget(RenderTarget2D renderTarget);

        void Reset();

        void SetVertexBuffer(VertexBuffer buffer);
        /// <summary>
        /// Because of params, buffers can be passed as separate arguments or as one array.
        /// </summary>
        void SetVertexBuffers(params VertexBuffer[] buffer);

        void GenerateMips(Texture texture);

        void Clear(Color color);
        /// <summary>
        /// Callers that omit depth and stencil pass 0 for both, so Clear(ClearPlane.All, color)
        /// passes depth 0 and stencil 0.
        /// </summary>
        void Clear(ClearPlane plane, Color color, float depth = 0, int stencil = 0);

        void DrawPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startVertex, int primitiveCount);
        void DrawIndexedPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startIndex, int primitiveCount);
        /// <summary>
        /// The instanced draw adds an instance count and takes its primitive count per instance.
        /// </summary>
        void DrawIndexedInstancedPrimitives(PrimitiveType primitiveType, LayoutDescription description, int startIndex, int primitiveCountPerInstance, int instanceCount);
    }
}
