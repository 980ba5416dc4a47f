using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Utils
{
    /// <summary>
    ///     Provides some helpful methods that are useful when using Tasks.
    /// </summary>
    internal class TaskUtilities
    {
        /// <summary>
        /// One pre-completed task shared by all callers, so returning it allocates nothing.
        /// </summary>
        public static readonly Task<VoidResult> CompletedTask = Task.FromResult(VoidResult.Value);

        public static Task<T> Run<T>(Func<T> action, CancellationToken closeToken = default(CancellationToken))
        {
            // closeToken only prevents the start; Task.Run does not stop the action once it runs.
            return Task.Run(action, closeToken);
        }
    }
}
