/*
 * Shared contract of the render buffers: BeginRender receives the whole pipeline state at once
 * (blend, sampler, rasterizer, stencil, projection and effect), EndRender closes that pass, and a
 * RenderSupport value is exposed.
 */
using System;
using Evtero.Graphics.States;
using RenderObject = Evtero.Graphics.RenderObjects.RenderObject;
using VertexFormat = Evtero.Graphics.VertexLayout.VertexFormat;

namespace Evtero.Graphics.Batching
{
	public interface IRenderBuffer : IDisposable
	{
	    RenderSupport RenderSupport { get; }

	    void BeginRender(BlendState blendState, SamplerState samplerState, 
            RasterizerContext rasterizerContext,  StencilState stencilState, 
            ProjectionState projectionState, Effect effect);

	    void EndRender();
	}
}
