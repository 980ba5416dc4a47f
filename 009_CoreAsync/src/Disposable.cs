/*
 * Adapts an action to IDisposable for use with using blocks, and every Dispose call runs the
 * action.
 */
using System;

namespace Core.Async
{
    internal sealed class Disposable : IDisposable
    {
        private readonly Action _action;

        public Disposable(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            _action = action;
        }

        public void Dispose()
        {
            _action();
        }
    }
}
