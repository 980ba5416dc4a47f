/*
 * Wraps asynchronous operations in UI-facing error handling: a retry loop that shows a
 * connection-lost popup on network failures, a one-shot generic error popup for recoverable app
 * errors, and silent retries with doubling delays. The generic methods hold the logic, and the
 * non-generic overloads adapt a Func<Task> by returning Evtero.Unit.Nothing. Each network failure
 * is sent to IEventStreaming as a ReconnectionEvent, and each shown popup is followed by a click
 * sound through AppEventAggregator. The popup methods check the UI thread on entry and check
 * cancellation again before building and before showing a popup.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Ext;
using SF.Common;
using SF.Common.EventStreaming;
using SF.Common.UI;
using Core;
using SF.Common.Utils;
using ReconnectionEvent = BRITEVEX.Shared.Analytics.EventStreaming.Events.ReconnectionEvent;

namespace BRITEVEX.Shared.Common
{
    public partial class ExecutionStrategies : BasicExecutionStrategies
    {
        /// <summary>
        /// Builds the connection-lost and generic error popups.
        /// </summary>
        private readonly IErrorsUIFactory _uiFactory;
        private readonly AppEventAggregator _eventAggregator;
        private readonly IEventStreaming _eventStream;

        public ExecutionStrategies(IErrorsUIFactory uiFactory,
            AppEventAggregator eventAggregator,
            IEventStreaming eventStream)
        {
            _uiFactory = uiFactory;
            _eventAggregator = eventAggregator;
            _eventStream = eventStream;
        }

        public async Task RetryIfNoInternetWithPopup(
            Func<Task> funcOfTask,
            IViewContext viewContext,
            CancellationToken token)
        {
            // Adapts the call to the generic overload with Unit as the result, so a cancel just
            // returns.
            await RetryIfNoInternetWithPopup(async () =>
            {
                await funcOfTask();
                return Evtero.Unit.Nothing;
            }, viewContext, Evtero.Unit.Nothing, token);
        }

        public async Task<T> RetryIfNoInternetWithPopup<T>(Func<Task<T>> funcOfTask,
       IViewContext viewContext,
       T valueOnCancel = default(T),
       CancellationToken stopToken = default(CancellationToken))
        {
            var token = stopToken;
            Evtero.Src.Utils.Guard.EnsureThread(Evtero.Src.Utils.Guard.ThreadType.UI);//Must be called from the UI thread

            Popup<Evtero.Unit> popup;
            string requestUri;
            bool isLocal;

            // Each pass runs the operation once; the loop ends only on success, on cancellation,
            // on a cancelled popup, or on an exception other than the two network ones.
            while (true)
            {
                // Reset on every attempt, so a BadResponseException, which carries no URI, reports
                // an empty one rather than the previous attempt's.
                requestUri = string.Empty;
                isLocal = false;
                long code;
                string message;
                try
                {
                    return await funcOfTask();
                }
                catch (BRITEVEX.Shared.API.Infra.BadResponseException e)
                {
                    code = e.ErrorCode;
                    message = e.Message;
                    _eventStream.SendEvent(new ReconnectionEvent(code, message, requestUri));
                }
                catch (Core.NoResponseException e)
                {
                    // A missing status code is recorded as -1.
                    code = (int?)e.StatusCode ?? -1;
                    message = e.Message;
                    requestUri = e.RequestUri;

                    _eventStream.SendEvent(new ReconnectionEvent(code, message, requestUri));
                    isLocal = e.IsLocal;
                }

                // If cancellation was requested while the call was failing, the method returns
                // valueOnCancel instead of prompting.
                if (token.IsCancellationRequested)
                {
                    return valueOnCancel;
                }

                // The delegate yields null if the token is cancelled by the time it runs; a null
                // popup passes through the using block and is caught by the next check.
                popup = await TaskUtils.Run(
                    (isLocal)
                    ? (Func<Popup<Evtero.Unit>>)(() => !token.IsCancellationRequested ? _uiFactory.CreateConnectionLostPopup() : null)
                    : () => !token.IsCancellationRequested ? _uiFactory.CreateConnectionLostPopup() : null
                    , CancellationToken.None);

                using (popup)
                {
                    if (token.IsCancellationRequested)
                    {
                        return valueOnCancel;
                    }

                    // Any result not marked cancelled falls through, so the loop runs the
                    // operation again.
                    var popupResult = await viewContext.Show(popup, token);
                    // Plays after every shown popup, before the cancel result is checked.
                    _eventAggregator.UISound.OnNext("spin_click");

                    if (popupResult.IsCancelled)
                    {
                        return valueOnCancel;
                    }
                }
            }
        }

        /// <summary>
        /// The same retry as a strategy for Exec's builder.
        /// </summary>
        public Func<Func<Task<T>>, Task<T>> RetryIfNoInternetWithPopup<T>(IViewContext viewContext)
        {
            // Uses default(T) as the cancel value and no token, so only success, a cancelled popup
            // or another exception ends the retrying.
            return funcOfTask => RetryIfNoInternetWithPopup(funcOfTask, viewContext);
        }

        public async Task ShowErrorPopupOnRecoverableException(
            Func<Task> funcOfTask,
            IViewContext viewContext
            )
        {
            await ShowErrorPopupOnRecoverableException(async () =>
            {
                await funcOfTask();

                return Evtero.Unit.Nothing;
            }, viewContext, Evtero.Unit.Nothing, null);
        }

        public async Task<T> ShowErrorPopupOnRecoverableException<T>(Func<Task<T>> funcOfTask,
            IViewContext viewContext,
            T defVal,
            PopupTextDescriptor textDescriptor = null,
            CancellationToken token = default(CancellationToken))
        {
            Evtero.Src.Utils.Guard.EnsureThread(Evtero.Src.Utils.Guard.ThreadType.UI);
            try
            {
                // Only AppException is swallowed; any other exception reaches the caller with no
                // popup.
                return await funcOfTask();
            }
            catch (AppException)//Recoverable error
            {
            }

            if (token.IsCancellationRequested)
            {
                return defVal;
            }

            // Uses the same null-on-cancel pattern as the connection-lost popup.
            var popup = await TaskUtils.Run(() =>
            {
                if (!token.IsCancellationRequested)
                {
                    return _uiFactory.CreateAndInitialize_GenericErrorPopup_WithText(textDescriptor);
                }
                return null;
            }, CancellationToken.None);

            using (popup)
            {
                if (token.IsCancellationRequested)
                {
                    return defVal;
                }

                // The modal result is not inspected; after the popup closes the method returns
                // defVal and never retries.
                await viewContext.ShowModal(popup, token);
                _eventAggregator.UISound.OnNext("spin_click");
            }

            return defVal;
        }

        public async Task<TData> RetryWithProgressiveTimeoutOn<TData, TException>(
            Func<Task<TData>> func,
            int repeatTimes,
            TData defVal)
        {
            // The cast binds to TotalMilliseconds, so the first delay is 3750 * 2 = 7500 ms, then
            // 15000, 30000 and so on.
            var timeout = (int) TimeSpan.FromSeconds(3.750).TotalMilliseconds * 2;
            // Checked before the first call: zero or a negative count throws ArgumentException.
            if (repeatTimes < 1)
            {
                throw new ArgumentException();
            }
            do
            {
                try
                {
                    return await func();
                }
                catch (Exception e)
                {
                    // Only TException and its subtypes are retried; anything else is rethrown with
                    // its stack trace kept.
                    if (!(e is TException))
                    {
                        throw;
                    }
                }
                // The wait also follows the last failed attempt: with repeatTimes 3 the delays are
                // 7500, 15000 and 30000 ms before defVal is returned.
                await Task.Delay(timeout);
                timeout *= 2;
            } while (--repeatTimes > 0);

            return defVal;
        }

        public async Task RetryWithProgressiveTimeoutOn<TException>(
            Func<Task> func,
            int repeatTimes)
        {
            // Follows the same schedule as the generic overload; success breaks out at once, and
            // running out of attempts returns normally with no failure signalled.
            var timeout = (int) TimeSpan.FromSeconds(3.750).TotalMilliseconds * 2;
            if (repeatTimes < 1)
            {
                throw new ArgumentException();
            }
            do
            {
                try
                {
                    await func();
                    break;
                }
                catch (Exception e)
                {
                    if (!(e is TException))
                    {
                        throw;
                    }
                }
                await Task.Delay(timeout);
                timeout *= 2;
            } while (--repeatTimes > 0);
        }

        public Task RetryWithPopupOn<TException>(
            Func<Task> funcOfTask,
            IViewContext viewContext,
            Func<Popup<Evtero.Unit>> popupFunc,
            CancellationToken token,
            Func<TException, bool> func = null)
            where TException : Exception
        {
            // Adapts the operation to Unit and forwards popupFunc, the token and the optional
            // exception filter to the generic overload, with Unit.Nothing as its fallback value.
            return RetryWithPopupOn(async () =>
            {
                await funcOfTask();

                return Evtero.Unit.Nothing;
            }, viewContext, popupFunc, Evtero.Unit.Nothing, token, func);
        }
    }
}
