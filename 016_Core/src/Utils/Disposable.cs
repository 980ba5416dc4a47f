/*
 * Releases work through IDisposable: Disposable runs its action on each Dispose call, and
 * CompositeDisposable disposes its items in array order.
 */
using System;

namespace Core.Utils
{
    public sealed class Disposable : IDisposable
    {
        private readonly Action _action;

        public Disposable(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _action = action;
        }

        public void Dispose()
        {
            _action();
        }

        /// <summary>
        /// Shared instance whose action does nothing, for code that needs a disposable but has
        /// nothing to release.
        /// </summary>
        public static readonly Disposable NullDisposable = new Disposable(() => {});
    }

    public class CompositeDisposable : IDisposable
    {
        private readonly IDisposable[] _disposables;

        public CompositeDisposable(params IDisposable[] disposables)
        {
            _disposables = disposables;
        }

        public void Dispose()
        {
            foreach (IDisposable disposable in _disposables)
            {
                disposable.Dispose();
            }
        }
    }
}
