/*
 * Typed read-only view over an UnsafeArray of ActionBindingData, such as the one stored for
 * ActionBindingSection. The indexer returns a copy of element i, and i must stay below
 * ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeActionBindingArray : BaseUnsafeArray
    {
        private readonly unsafe ActionBindingData* _pointer;

        public unsafe UnsafeActionBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (ActionBindingData*)unsafeArray.Pointer;
        }

        public unsafe ActionBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
