/*
 * Groups a base vertex with raw pointers to index and vertex memory; copying the struct copies the
 * addresses, not the memory.
 */
using System;
using Evtero.Graphics.RenderObjects;
using VertexFormat = Evtero.Graphics.VertexLayout.VertexFormat;

namespace Evtero.Graphics.Batching
{
	public struct PrimitiveBuffer
    {
        public int BaseVertex;
        public IntPtr Indices;
        public IntPtr Vertices;
    }
}
