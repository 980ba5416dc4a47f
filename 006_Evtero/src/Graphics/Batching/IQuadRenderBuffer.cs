/*
 * Adds quad batching to IRenderBuffer: PrepareBuffer takes a texture and a quad count, and
 * AllocBuffer returns raw memory sized by a quad count.
 */
using System;
using Evtero.Graphics.RenderObjects;
using Evtero.Graphics.States;

namespace Evtero.Graphics.Batching
{
	public interface IQuadRenderBuffer : IRenderBuffer, IDisposable
	{
	    void PrepareBuffer(Texture2D texture, int quadCount);
        IntPtr AllocBuffer(int quadCount);
	}
}
