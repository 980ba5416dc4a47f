/*
 * Typed read-only view over an UnsafeArray of ActionConnectionData, such as the one stored for
 * ActionConnectionsSection. The indexer returns a copy of element i, and i must stay below
 * ElementsCount.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeActionConnectionArray : BaseUnsafeArray
    {
        private readonly unsafe ActionConnectionData* _pointer;

        public unsafe UnsafeActionConnectionArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (ActionConnectionData*)unsafeArray.Pointer;
        }

        public unsafe ActionConnectionData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
