/*
 * Returns the factory's disposable only when the condition holds, and otherwise the shared no-op
 * Disposable.
 */
using System;

namespace Core.Utils
{
    public class Using
    {
        public static IDisposable Conditional(bool condition, Func<IDisposable> disposableFactory)
        {
            if (condition)
            {
                return disposableFactory();
            }

            return Disposable.NullDisposable;
        }
    }
}
