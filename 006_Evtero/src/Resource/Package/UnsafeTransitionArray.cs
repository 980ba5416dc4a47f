/*
 * Typed read-only view over an UnsafeArray of TransitionData from TransitionSection. The indexer
 * returns a copy of element i, and i must stay below ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeTransitionArray : BaseUnsafeArray
    {
        private readonly unsafe TransitionData* _pointer;

        public unsafe UnsafeTransitionArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (TransitionData*)unsafeArray.Pointer;
        }

        public unsafe TransitionData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
