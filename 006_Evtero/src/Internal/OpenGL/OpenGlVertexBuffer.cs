/*
 * Backs a vertex buffer with a GL array buffer sized Stride times the vertex count, binding it
 * through the device before each GL call. Storage is allocated empty on creation and again when
 * the context returns, so data has to be uploaded again after a loss.
 */
using System;
using Evtero.Graphics.Buffers;
using OpenTK.Graphics.ES20;
using Evtero.Internal.OpenGL.Extensions;

namespace Evtero.Internal.OpenGL
{
	class OpenGlVertexBuffer: VertexBuffer
	{
		readonly OpenTK.Graphics.ES20.BufferUsage _usage;

		readonly IGlMapBufferRange _mapBufferRange;

		protected readonly OpenGlAbstractGraphicsDevice OpenglDevice;

		internal int VertexBufferId;
		
		public OpenGlVertexBuffer(OpenGlAbstractGraphicsDevice device, int stride, int vertexCount, Evtero.Graphics.Buffers.BufferUsage usage)
			:base (device, stride, vertexCount, usage)
		{
			_mapBufferRange = device.DeviceSpecific.MapBufferRange;
			_usage = OpenGlHelper.BufferUsage2Gl (usage);
			OpenglDevice = device;
			Init ();
		}

		void Init()
		{
			GL.GenBuffers (1, out VertexBufferId);
			OpenglDevice.BindVertexBuffer (this);
			GL.BufferData (BufferTarget.ArrayBuffer, (IntPtr)(Stride * ElementsCount), IntPtr.Zero, _usage);
		}
		
		void DeInit()
		{
			GL.DeleteBuffers (1, ref VertexBufferId);
			VertexBufferId = 0;
		}
		
		protected override void SetDataInternal(IntPtr data, int vertexCount)
		{
			OpenglDevice.BindVertexBuffer (this);
			// BufferData replaces the storage, so the buffer is resized to exactly vertexCount
			// vertices; with stride 20 and 100 vertices it becomes 2000 bytes.
			GL.BufferData (BufferTarget.ArrayBuffer, (IntPtr)(Stride * vertexCount), data, _usage);
		}
		
		protected override void SetSubDataInternal(IntPtr data, int offset, int vertexCount)
		{
			OpenglDevice.BindVertexBuffer (this);
			// Offset and count are in vertices and are turned into bytes by Stride; offset 10 with
			// stride 20 starts 200 bytes in.
			GL.BufferSubData (BufferTarget.ArrayBuffer, (IntPtr)(Stride * offset), (IntPtr)(Stride * vertexCount), data);
		}

		protected override IntPtr MapInternal (Evtero.Graphics.Buffers.BufferMapMode mapMode)
		{
			OpenglDevice.BindVertexBuffer (this);
			// Maps the whole allocated range every time, from byte 0 to Stride times
			// ElementsCount.
			return _mapBufferRange.MapBufferRange ((int)BufferTarget.ArrayBuffer, 0, Stride * ElementsCount, (int)OpenGlHelper.BufferMapMode2Gl (mapMode));
		}

		protected override void UnMapInternal ()
		{
			OpenglDevice.BindVertexBuffer (this);
			_mapBufferRange.UnMapBuffer ((int)BufferTarget.ArrayBuffer);
		}
		
		protected override void OnContextLost()
		{
			DeInit ();
		}
		
		protected override void OnContextReady()
		{
			Init ();
		}
		
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				DeInit ();
			}
			base.Dispose (disposing);
		}
	}
}
