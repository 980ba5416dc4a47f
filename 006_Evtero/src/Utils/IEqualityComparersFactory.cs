/*
 * Supplies an equality comparer for a requested type T.
 */
using System.Collections.Generic;

namespace Evtero.Utils
{
    public interface IEqualityComparersFactory
    {
        IEqualityComparer<T> GetComparer<T>();
    }
}
