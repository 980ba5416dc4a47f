/*
 * Typed read-only view over an UnsafeArray of GpuStateBindingData, which any of the five state
 * binding sections can supply. The indexer returns a copy of element i, and i must stay below
 * ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeGpuStateBindingArray : BaseUnsafeArray
    {
        private readonly unsafe GpuStateBindingData* _pointer;

        public unsafe UnsafeGpuStateBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (GpuStateBindingData*)unsafeArray.Pointer;
        }

        public unsafe GpuStateBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
