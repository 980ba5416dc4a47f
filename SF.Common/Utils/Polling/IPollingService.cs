using System;
using System.Threading;
using System.Threading.Tasks;

namespace SF.Common.Utils.Polling
{
    public interface IPollingService
    {
        /// <summary>
        /// The task runs the function once per period until it is disposed.
        /// </summary>
        IPollingTask<T> CreatePollingTask<T>(TimeSpan period, Func<CancellationToken, Task<T>> poll);
    }

    /// <summary>
    /// DataUpdated is raised after each poll that succeeded; GetData gives the latest value, polling
    /// first if nothing has been polled yet.
    /// </summary>
    public interface IPollingTask<T> : IDisposable
    {
        event Action DataUpdated;

        Task<T> GetData(CancellationToken token = default(CancellationToken));
    }

    public interface IPollingTaskImpl
    {
        TimeSpan Interval { get; }

        TimeSpan Elapsed { get; set; }

        Task Poll();
    }
}
