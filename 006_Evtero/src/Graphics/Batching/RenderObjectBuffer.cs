/*
 * Draws prebuilt render objects with a fixed set of pipeline states. BeginRender records the
 * states, using the RenderSupport defaults for any null except the effect. Each Render call pushes
 * all of them to the graphics device, binds the texture to slot 0 and issues one indexed draw.
 * Without an effect the default program is picked by the texture's defines; with one, the draw is
 * wrapped in the effect's Begin and End.
 */
using System;
using Evtero.Graphics.RenderObjects;
using Evtero.Graphics.States;

namespace Evtero.Graphics.Batching
{
    public class RenderObjectBuffer : IRenderObjectBuffer
    {
        // Fields

        private readonly IGraphicsDevice _device;
        private readonly RenderSupport _renderSupport;

        private ProjectionState _projectionState;
        private BlendState _blendState;
        private SamplerState _samplerState;
        private RasterizerContext _rasterizerContext;
        private StencilState _stencilState;

        /// <summary>
        /// Null is allowed here and selects the default-program path in Render.
        /// </summary>
        private Effect _effect;


        // Constructors

        public RenderObjectBuffer(RenderSupport renderSupport)
        {
            _renderSupport = renderSupport;
            _device = _renderSupport.GraphicsDevice;
        }


        // Methods (IRenderObjectBuffer)

        public RenderSupport RenderSupport
        {
            get { return _renderSupport; }
        }

        /// <summary>
        /// Call this before Render. The stored states are reapplied on every Render until the next
        /// BeginRender.
        /// </summary>
        public void BeginRender(BlendState blendState, SamplerState samplerState,
             RasterizerContext rasterizerContext, StencilState stencilState,
            ProjectionState projectionState, Effect effect)
        {
            _projectionState = projectionState ?? _renderSupport.DefaultProjectionState;
            _blendState = blendState ?? _renderSupport.DefaultBlendState;
            _samplerState = samplerState ?? _renderSupport.DefaultSamplerState;
            _rasterizerContext = rasterizerContext ?? _renderSupport.DefaultRasterizerContext;
            _stencilState = stencilState ?? _renderSupport.DefaultStencilState;
            _effect = effect;
        }

        /// <summary>
        /// Nothing is held back for later, since every Render draws immediately.
        /// </summary>
        public void EndRender()
        {
        }

        public void Render(Texture texture, RenderObject renderObject, int startIndex, int primitiveCount)
        {
            // Every state is set again on each call, so anything changed on the device between
            // draws is overwritten.
            _device.ProjectionState = _projectionState;
            _device.BlendState = _blendState;
            _device.RasterizerContext = _rasterizerContext;
            _device.StencilState = _stencilState;
            _device.SamplerStates[0] = _samplerState;
            _device.Textures[0] = texture;
            // With an effect, Begin runs before the buffers are bound and End runs after the draw.
            // Otherwise DefaultPrograms is indexed by the value GetTextureDefines returns for this
            // texture.
            if (_effect != null)
                _effect.Begin();
            else
                _device.Program = _renderSupport.DefaultPrograms[(int) AbstractProgram.GetTextureDefines(texture)];

            // startIndex and primitiveCount pick which part of the object's index buffer is drawn.
            _device.Indices = renderObject.IndexBuffer;
            _device.SetVertexBuffer(renderObject.VertexBuffer);
            _device.DrawIndexedPrimitives(renderObject.PrimitiveType, renderObject.LayoutDescription,
                startIndex, primitiveCount);

            if (_effect != null)
                _effect.End();
        }


        // IDisposable methods

        public void Dispose()
        {
        }
    }
}
