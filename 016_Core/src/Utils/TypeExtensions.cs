/*
 * Gets a weak reference's target, throwing InvalidOperationException instead of returning null
 * when the target has been collected.
 */
using System;

namespace Core.Utils
{
    internal static class TypeExtensions
    {
        internal static T GetUnsafe<T>(this WeakReference<T> weakReference) where T : class
        {
            T result;

            if (!weakReference.TryGetTarget(out result))
            {
                throw new InvalidOperationException("GetUnsafe failed");
            }

            return result;
        }
    }
}
