/*
 * Keeps one GL element-array buffer in step with the engine IndexBuffer. The constructor converts
 * size and usage, then Init creates the GL name and allocates storage. Each data, map and unmap
 * call first binds the buffer through the device, because those GL calls act on whatever element
 * buffer is bound. On context loss the GL name is deleted, and on context restore Init runs again,
 * which allocates fresh empty storage.
 */
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using Evtero.Internal.OpenGL.Extensions;
using OpenTK.Graphics.ES20;
using BufferUsage = OpenTK.Graphics.ES20.BufferUsage;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGlIndexBuffer:IndexBuffer
    {
        internal readonly DrawElementsType ElementsType;
        private readonly IGlMapBufferRange _mapBufferRange;
        private readonly BufferUsage _usage;
        protected readonly OpenGlAbstractGraphicsDevice OpenglDevice;

        /// <summary>
        /// GL buffer name; it is zero after DeInit until Init generates a new one.
        /// </summary>
        internal int IndexBufferId;
        
        public OpenGlIndexBuffer(OpenGlAbstractGraphicsDevice device, IndexSize size, int indexCount, Evtero.Graphics.Buffers.BufferUsage usage)
            : base(device, size, indexCount, usage)
        {
            ElementsType = OpenGlHelper.IndexSize2Gl(size);
            _mapBufferRange = device.DeviceSpecific.MapBufferRange;
            _usage = OpenGlHelper.BufferUsage2Gl(usage);
            OpenglDevice = device;
            
            // Init must run last, because it reads _usage and OpenglDevice.
            Init();
        }

        private void Init()
        {
            GL.GenBuffers(1, out IndexBufferId);

            OpenglDevice.BindIndexBuffer(this);
            // Allocates Stride times ElementsCount bytes with no data, so the contents are
            // undefined until SetData or a map fills them.
            GL.BufferData(BufferTarget.ElementArrayBuffer, (System.IntPtr)(Stride * ElementsCount), System.IntPtr.Zero, _usage);
        }
        
    	private void DeInit()
		{
            GL.DeleteBuffers(1, ref IndexBufferId);
            IndexBufferId = 0;
		}

        protected override void SetDataInternal(nint data, int indexCount)
        {
            OpenglDevice.BindIndexBuffer(this);
            // Replaces the whole storage with indexCount indices, using the integer value of
            // IndexSize as the per-index byte width.
            GL.BufferData(BufferTarget.ElementArrayBuffer, (System.IntPtr)((int)IndexSize * indexCount), data, _usage);
        }

        protected override void SetSubDataInternal(nint data, int offset, int indexCount)
        {
            OpenglDevice.BindIndexBuffer(this);
            // Offset and count are given in indices and scaled to bytes; with a 2-byte width,
            // offset 3 and count 4 write bytes 6 through 13.
            GL.BufferSubData(BufferTarget.ElementArrayBuffer, (System.IntPtr)((int)IndexSize * offset), (System.IntPtr)((int)IndexSize * indexCount), data);
        }

        protected override nint MapInternal(Evtero.Graphics.Buffers.BufferMapMode mapMode)
        {
            OpenglDevice.BindIndexBuffer(this);
            // Maps the full allocated range starting at byte 0, passing the access mask as int to
            // the device-specific mapper.
            return _mapBufferRange.MapBufferRange((int)BufferTarget.ElementArrayBuffer, 0, Stride * ElementsCount, (int)OpenGlHelper.BufferMapMode2Gl(mapMode));
        }

        protected override void UnMapInternal()
        {
            OpenglDevice.BindIndexBuffer(this);
            _mapBufferRange.UnMapBuffer((int)BufferTarget.ElementArrayBuffer);
        }

        protected override void OnContextLost()
        {
			DeInit();
        }

        protected override void OnContextReady()
        {
            Init();
        }

        protected override void Dispose(bool disposing)
        {
			if (disposing)
			{
				DeInit();
			}
			base.Dispose(disposing);
		}
    }
}
