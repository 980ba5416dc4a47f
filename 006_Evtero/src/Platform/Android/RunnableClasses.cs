/*
 * Runnables that another thread executes while the poster can block on WaitOne until the run has
 * finished; subclasses either dispose an object or invoke an action.
 */
using System;
using System.Threading;
using Java.Lang;
using DEBUG = System.Diagnostics.Debug;

namespace Evtero.Platform.Android
{
    public abstract class WaitableRunnable : Java.Lang.Object, IRunnable
    {
        private readonly AutoResetEvent _autoResetEvent;

        protected WaitableRunnable()
        {
            _autoResetEvent = new AutoResetEvent(false);
        }

        public void Run()
        {
            try
            {
                DoRun();
            }
            finally
            {
                // Signals after DoRun ends, whether it returns or throws, so WaitOne is released.
                _autoResetEvent.Set();
            }
        }

        protected abstract void DoRun();

        public void WaitOne()
        {
            // The auto-reset event releases one waiter per Run; if Run finished first, the event
            // stays signaled and WaitOne returns at once.
            _autoResetEvent.WaitOne();
        }

        protected override void Dispose(bool disposing)
        {
            // The event is released only on explicit disposal, not from finalization.
            if (disposing)
                _autoResetEvent.Dispose();
            base.Dispose(disposing);
        }
    }

    public class DisposeRunnable : WaitableRunnable
    {
        private readonly IDisposable _disposable;

        public DisposeRunnable(IDisposable disposable)
        {
            _disposable = disposable;
        }

        protected override void DoRun()
        {
            // Disposes the object on whatever thread runs this runnable.
            _disposable.Dispose();
        }
    }

    public class ActionRunnable : WaitableRunnable
    {
        private readonly Action _action;

        public ActionRunnable(Action action)
        {
            _action = action;
        }

        protected override void DoRun()
        {
            _action();
        }
    }
}
