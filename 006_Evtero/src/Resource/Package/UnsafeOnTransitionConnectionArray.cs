/*
 * Typed read-only view over an UnsafeArray of OnTransitionConnectionData, such as the one stored
 * for OnTransitionConnectionSection. The indexer returns a copy of element i, and i must stay
 * below ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeOnTransitionConnectionArray : BaseUnsafeArray
    {
        private readonly unsafe OnTransitionConnectionData* _pointer;

        public unsafe UnsafeOnTransitionConnectionArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (OnTransitionConnectionData*)unsafeArray.Pointer;
        }

        public unsafe OnTransitionConnectionData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
