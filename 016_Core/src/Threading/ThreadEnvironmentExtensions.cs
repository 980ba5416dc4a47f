/*
 * Runs an action on a given thread environment or synchronization context, either waiting for it
 * through Send or queuing it through Post.
 */
using System;
using System.Threading;

namespace Core.Threading
{
    public static class ThreadEnvironmentExtensions
    {
        public static void Marshal(this IThreadEnvironment environment, Action action)
        {
            // Already on the environment's thread, the action runs inline instead of going through
            // Send.
            if (environment.ManagedThreadId == Environment.CurrentManagedThreadId)
            {
                action();
            }
            else
            {
                environment.SynchronizationContext.Marshal(action);
            }
        }

        /// <summary>
        /// Always posts, even from the target thread, so the action runs later and this call
        /// returns at once.
        /// </summary>
        public static void MarshalAsync(this IThreadEnvironment environment, Action action)
        {
            environment.SynchronizationContext.MarshalAsync(action);
        }

        public static void Marshal(this SynchronizationContext context, Action action)
        {
            context.Send(_ => action(), null);
        }

        public static void MarshalAsync(this SynchronizationContext context, Action action)
        {
            context.Post(o => action(), null);
        }
    }
}
