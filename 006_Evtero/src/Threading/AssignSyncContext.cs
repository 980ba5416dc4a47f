using System.Threading;
using System.Collections.Generic;

namespace Evtero.Threading
{
    /// <summary>
    /// SynchronizationContext, который может быть привязан к текущему потоку,
    /// через вызов <see cref="AssignContext"/>. 
    /// Данный класс может быть полезен в языках без первоклассных песовместимых 
    /// методов обратного вызова, и при этом существует необходимость отложить вызов 
    /// <see cref="SynchronizationContext.Post"/> до создания контекста.
    /// </summary>
    public class AssignSyncContext : SynchronizationContext
    {
        /// <summary>
        /// A Post queued before a context is assigned.
        /// </summary>
        private struct Callback
        {
            public SendOrPostCallback Function;
            public object State;
        }

        // mono thread implementation miss visibility problem could appear in case of shared fields
        // any closure will be a problem here, as such we've made our thread safe field volatile
        private volatile SynchronizationContext _context;

        // pending for context initialization callbacks
        private readonly List<Callback> _callbacks;

        public AssignSyncContext()
        {
            _callbacks = new List<Callback>();
        }

        /// <summary>
        /// Must run on the thread whose context should receive callbacks. Throws when a context is
        /// already assigned or the thread has none.
        /// </summary>
        public void AssignContext()
        {
            VerifyReinstallingContext();
            lock (_callbacks)
            {
                var threadContext = SynchronizationContext.Current;
                VerifyContext(threadContext);

                // Queued callbacks are posted in arrival order, before _context is published, so a
                // later direct Post cannot overtake them.
                for (var i = 0; i < _callbacks.Count; ++i)
                {
                    var c = _callbacks[i];
                    threadContext.Post(c.Function, c.State);
                }

                // Set inside the lock: a Post waiting on the lock then sees the context and posts
                // directly instead of queuing.
                _context = threadContext;
            }
            _callbacks.Clear();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            // Lock-free path once a context exists; _context is volatile so the assignment from
            // another thread is seen.
            if (_context != null)
            {
                _context.Post(d, state);
            }
            else
            {
                lock (_callbacks)
                {
                    // Checked again under the lock because AssignContext may have finished between
                    // the first check and taking the lock.
                    if (_context != null)
                    {
                        _context.Post(d, state);
                        return;
                    }

                    _callbacks.Add(new Callback()
                    {
                        Function = d,
                        State = state
                    });
                }
            }
        }

        /// <summary>
        /// Blocking calls are not offered: before assignment there is no thread to run them on.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            throw new System.NotSupportedException("sync send method is not supported");
        }

        ///--------

        #region internal helper functions :

        private void VerifyReinstallingContext()
        {
            if (_context != null)
            {
                throw new System.InvalidOperationException("reisntalling context not allowed");
            }
        }

        private static void VerifyContext(SynchronizationContext context)
        {
            if (context == null)
            {
                throw new System.InvalidOperationException("current thread doesn't have context");
            }
        }

        #endregion
    }
}
