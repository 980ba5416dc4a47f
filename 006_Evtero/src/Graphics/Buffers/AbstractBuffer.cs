/*
 * Base for GPU buffers with a fixed element count and byte stride. It offers range-checked uploads
 * from arrays or raw pointers, plus mapping through abstract hooks that each backend implements.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Graphics.Buffers
{
    public abstract class AbstractBuffer : GraphicsObject
    {
        public readonly BufferUsage BufferUsage;
        public readonly int ElementsCount;
        public readonly int Stride;

        protected AbstractBuffer(IGraphicsDevice device, int elementsCount, int stride, BufferUsage bufferUsage)
            : base(device)
        {
            ElementsCount = elementsCount;
            Stride = stride;
            BufferUsage = bufferUsage;
        }

        protected abstract void SetDataInternal(IntPtr data, int count);
        protected abstract void SetSubDataInternal(IntPtr data, int offset, int count);

        protected abstract IntPtr MapInternal(BufferMapMode mapMode);
        protected abstract void UnMapInternal();

        public IntPtr Map(BufferMapMode mapMode)
        {
            return MapInternal(mapMode);
        }

        public void UnMap()
        {
            UnMapInternal();
        }

        public void SetData<T>(T[] data, int count)
        {
            // The array is pinned so the garbage collector cannot move it while its native address
            // is in use. The handle is freed right after the upload.
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            SetData(handle.AddrOfPinnedObject(), count);
            handle.Free();
        }

        public void SetData<T>(T[] data, int offset, int count)
        {
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            SetData(handle.AddrOfPinnedObject(), offset, count);
            handle.Free();
        }

        public void SetData(IntPtr data, int count)
        {
            // A count of zero, a negative count or one above ElementsCount is dropped silently,
            // with no exception and no upload.
            if (count > 0 && count <= ElementsCount)
                SetDataInternal(data, count);
        }

        public void SetData(IntPtr data, int offset, int count)
        {
            // The range from offset to offset+count must fit. For example, with 100 elements,
            // offset 90 with count 20 is ignored.
            if (count > 0 && (count + offset) <= ElementsCount)
                SetSubDataInternal(data, offset, count);
        }
    }
}
