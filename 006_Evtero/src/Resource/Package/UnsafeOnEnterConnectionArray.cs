/*
 * Typed read-only view over an UnsafeArray of OnEnterConnectionData, such as the one stored for
 * OnEnterConnectionSection. The indexer returns a copy of element i, and i must stay below
 * ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeOnEnterConnectionArray : BaseUnsafeArray
    {
        private readonly unsafe OnEnterConnectionData* _pointer;

        public unsafe UnsafeOnEnterConnectionArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (OnEnterConnectionData*)unsafeArray.Pointer;
        }

        public unsafe OnEnterConnectionData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
