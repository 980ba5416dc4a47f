/*
 * Adds drawing of a RenderObject to IRenderBuffer: Render takes a texture plus a start index and
 * primitive count selecting a range.
 */
using System;
using Evtero.Graphics.RenderObjects;
using RenderObject = Evtero.Graphics.RenderObjects.RenderObject;

namespace Evtero.Graphics.Batching
{
	public interface IRenderObjectBuffer : IRenderBuffer, IDisposable
	{
	    void Render(Texture texture, RenderObject renderObject, int startIndex, int primitiveCount);
	}
}
