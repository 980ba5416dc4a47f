using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using XLog;

namespace RemoteResources
{
    /// <summary>
    /// One background thread that runs posted work in order, with a synchronization context of its
    /// own, so awaits begun there resume there.
    /// </summary>
    public class ThreadWithContext
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("ThreadWithContext");

        private readonly BlockingCollection<Action> _actions = new BlockingCollection<Action>();

        private readonly Thread _thread;

        public ThreadWithContext()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "ThreadWithContext" };
            _thread.Start();
        }

        public void Post(Action action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// Runs func on the thread after the work posted before it and waits for its result; called
        /// on the thread itself it runs at once.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == _thread)
            {
                return func();
            }

            var result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            foreach (var action in _actions.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log.Error("Posted work failed", e);
                }
            }
        }

        private class Context : SynchronizationContext
        {
            private readonly ThreadWithContext _owner;

            public Context(ThreadWithContext owner)
            {
                _owner = owner;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _owner.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _owner.Invoke(() =>
                {
                    d(state);
                    return true;
                });
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
