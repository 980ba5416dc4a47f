/*
 * Typed read-only view over an UnsafeArray of StateBindingData from StateBindingSection. The
 * indexer returns a copy of element i, and i must stay below ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeStateBindingArray : BaseUnsafeArray
    {
        private readonly unsafe StateBindingData* _pointer;

        public unsafe UnsafeStateBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (StateBindingData*)unsafeArray.Pointer;
        }

        public unsafe StateBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
