using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Evtero;
using SF.Common.UI;

namespace SF.Common.Utils
{
    /// <summary>
    /// Steps for Exec blocks: each runs the call it wraps and handles the exceptions it names (those
    /// the filter accepts, when one is given); every other exception passes on. AppException is the
    /// recoverable one.
    /// </summary>
    public class BasicExecutionStrategies
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("ExecutionStrategies");

        public async Task IgnoreException<TException>(Func<Task> func, Func<TException, bool> filter = null) where TException : Exception
        {
            try
            {
                await func();
            }
            catch (TException ex) when (filter == null || filter(ex))
            {
                Log.Warn("Ignored exception", ex);
            }
        }

        public async Task<T> IgnoreException<TException, T>(Func<Task<T>> func, T defaultValue = default(T), Func<TException, bool> filter = null) where TException : Exception
        {
            try
            {
                return await func();
            }
            catch (TException ex) when (filter == null || filter(ex))
            {
                Log.Warn("Ignored exception", ex);
                return defaultValue;
            }
        }

        public Task<T> IgnoreException<T>(Func<Task<T>> func, T defaultValue)
        {
            return IgnoreException<Exception, T>(func, defaultValue);
        }

        public Task<T> ReturnOnException<T>(Func<Task<T>> func, T value = default(T))
        {
            return IgnoreException<Exception, T>(func, value);
        }

        public Task<T> ReturnOnException<T>(Func<Task<T>> func, T value, Func<Exception, bool> filter)
        {
            return IgnoreException(func, value, filter);
        }

        public Task<T> ReturnOnRecoverableException<T>(Func<Task<T>> func, T value)
        {
            return IgnoreException<AppException, T>(func, value);
        }

        public Task ExecuteOnRecoverableException(Func<Task> func, Action handler)
        {
            return ExecuteOnException<AppException>(func, () =>
            {
                handler();
                return Task.CompletedTask;
            });
        }

        public Task<T> ExecuteOnRecoverableException<T>(Func<Task<T>> func, Func<Task> handler, T defaultValue = default(T))
        {
            return ExecuteOnException<AppException, T>(func, handler, null, defaultValue);
        }

        public async Task ExecuteOnException<TException>(Func<Task> func, Func<Task> handler, Func<TException, bool> filter = null) where TException : Exception
        {
            try
            {
                await func();
                return;
            }
            catch (TException ex) when (filter == null || filter(ex))
            {
                Log.Warn("Handled exception", ex);
            }
            await handler();
        }

        /// <summary>
        /// The handler runs after a handled exception and the default value is returned.
        /// </summary>
        public async Task<T> ExecuteOnException<TException, T>(Func<Task<T>> func, Func<Task> handler, Func<TException, bool> filter = null, T defaultValue = default(T)) where TException : Exception
        {
            try
            {
                return await func();
            }
            catch (TException ex) when (filter == null || filter(ex))
            {
                Log.Warn("Handled exception", ex);
            }
            await handler();
            return defaultValue;
        }

        public Task<T> ExecuteOnException<T>(Func<Task<T>> func, Func<Task> handler, Func<Exception, bool> filter, T defaultValue)
        {
            return ExecuteOnException<Exception, T>(func, handler, filter, defaultValue);
        }

        /// <summary>
        /// After a handled exception the popup is shown and the call made again, until it succeeds,
        /// the popup is cancelled or the token fires; the last two give the default value.
        /// </summary>
        public async Task<T> RetryWithPopupOn<T, TException>(Func<Task<T>> func, IViewContext viewContext, Func<Popup<Unit>> popupFunc, T defaultValue, CancellationToken token, Func<TException, bool> filter = null) where TException : Exception
        {
            while (true)
            {
                try
                {
                    return await func();
                }
                catch (TException ex) when (filter == null || filter(ex))
                {
                    Log.Warn("Retrying after exception", ex);
                }
                if (token.IsCancellationRequested)
                {
                    return defaultValue;
                }
                using (var popup = popupFunc())
                {
                    var result = await viewContext.ShowModal(popup, token);
                    if (result.IsCancelled || token.IsCancellationRequested)
                    {
                        return defaultValue;
                    }
                }
            }
        }
    }
}
