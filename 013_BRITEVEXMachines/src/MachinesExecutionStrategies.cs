/*
 * Wraps an async operation passed as a delegate so that a recognised API failure shows a matching
 * popup and returns a caller-supplied default instead of throwing. Each method awaits the delegate
 * first. It then filters the failure by exception type or by ErrorCode against a small code table,
 * builds the popup through TaskUtils.Run and shows it modally on the given view context. The
 * cancellation token is checked before and after the popup is built, so a cancelled caller gets
 * the default with no popup shown. Failures outside a method's filter propagate to the caller
 * unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Evtero.Ext;
using Evtero.Src.Utils;
using SF.Common.Utils;
using SF.Common.UI;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;

namespace BRITEVEX.Machines
{
    public class MachinesExecutionStrategies : BasicExecutionStrategies
    {
        /// <summary>
        /// Supplies the bonus, already-played and locked-machine popups; the generic error popup
        /// comes from _errorsUIFactory instead.
        /// </summary>
        private readonly IMachinesExecutionUIFactory _uiFactory;
        private readonly IErrorsUIFactory _errorsUIFactory;

        public MachinesExecutionStrategies(IMachinesExecutionUIFactory uiFactory, IErrorsUIFactory errorsUIFactory)
        {
            _uiFactory = uiFactory;
            _errorsUIFactory = errorsUIFactory;
        }

        /// <summary>
        /// Only BadResponseException and NoResponseException lead to the connection-lost popup; any
        /// other exception escapes to the caller. After the popup closes, defaultValue is returned,
        /// so a caller cannot tell this path from a real result equal to the default.
        /// </summary>
        public async Task<T> ShowErrorOnConnectionLostInBonus<T>(
            Func<Task<T>> func, IViewContext viewContext, T defaultValue, CancellationToken token)
        {
            Guard.EnsureThread(Guard.ThreadType.MainUi);
            try
            {
                return await func();
            }
            catch (BadResponseException)
            {
            }
            catch (NoResponseException)
            {
            }

            if (token.IsCancellationRequested) { return defaultValue; }

            // The lambda yields null once cancellation has happened. The check just inside the
            // using returns before a null popup can reach ShowModal, and using itself accepts a
            // null resource.
            using (var popup = await TaskUtils.Run(() => token.IsCancellationRequested
                ? null
                : _uiFactory.ShowErrorOnConnectionLostInBonus()))
            {
                if (token.IsCancellationRequested) { return defaultValue; }

                await viewContext.ShowModal(popup, token);
            }

            return defaultValue;
        }

        /// <summary>
        /// These tables are searched with Array.BinarySearch, so each must stay sorted ascending;
        /// an out-of-order entry may not be found, and its error would be rethrown.
        /// </summary>
        private readonly long[] _bonusErrorCodes = {-5, 1105};
        private readonly long[] _bonusAlreadyPlayedCodes = {12, 1101};

        /// <summary>
        /// Loops until a path returns. A restore code shows the popup, and a completed popup calls
        /// restoreBonus and returns the default. Any other popup outcome awaits ignoreBonus and
        /// calls the delegate again. Codes outside _bonusRestoreCodes are rethrown with their
        /// original stack by the bare throw.
        /// </summary>
        public async Task<T> ShowBonusRestore<T>(
            Func<Task<T>> funcOfTask, IViewContext viewContext, Action restoreBonus, Func<Task> ignoreBonus, T defaultValue,
            CancellationToken token)
        {
            Guard.EnsureThread(Guard.ThreadType.MainUi);
            while (true)
            {
                try
                {
                    return await funcOfTask();
                }
                catch (ApiResponseException ex)
                {
                    // Example: ErrorCode 1104 is found at index 1 and handled, while 1103 yields a
                    // negative complement and is rethrown.
                    if (Array.BinarySearch(_bonusRestoreCodes, ex.ErrorCode) < 0)
                        throw;
                }

                if (token.IsCancellationRequested)
                {
                    return defaultValue;
                }

                OperationResult<GenericPopupResult> popupResult;

                using (var popup = await TaskUtils.Run(() => token.IsCancellationRequested
                    ? null
                    : _uiFactory.ShowBonusRestore("PLAY", "BONUS SAVED", "Your bonus ended unexpectedly,",
                        "tap PLAY to continue")))
                {
                    if (token.IsCancellationRequested)
                    {
                        return defaultValue;
                    }

                    popupResult = await viewContext.ShowModal(popup, token);
                }


                // A completed popup result hands control to restoreBonus, and the delegate is not
                // called again on this path.
                if (popupResult.IsCompleted)
                {
                    restoreBonus();
                    return defaultValue;
                }

                if (token.IsCancellationRequested)
                {
                    return defaultValue;
                }

                // Once ignoreBonus finishes, funcOfTask is retried unless cancelled meanwhile, so
                // a repeating restore error brings the popup back each time.
                await ignoreBonus();

                if (!token.IsCancellationRequested)
                    continue;

                return defaultValue;
            }
        }

        /// <summary>
        /// Handles codes -5 and 1105 with the multiple-platforms popup; every other
        /// ApiResponseException is rethrown.
        /// </summary>
        public async Task<T> ShowErrorOnBonusResponseException<T>(
            Func<Task<T>> funcOfTask, IViewContext viewContext, T defVal, CancellationToken token)
        {
            Guard.EnsureThread(Guard.ThreadType.MainUi);
            try
            {
                return await funcOfTask();
            }
            catch (ApiResponseException ex)
            {
                if (Array.BinarySearch(_bonusErrorCodes, ex.ErrorCode) < 0)
                    throw;
            }

            if (token.IsCancellationRequested) { return defVal; }

            // popupError may be null after a cancellation, which is why the check inside the using
            // comes before ShowModal.
            var popupError = await TaskUtils.Run(() => token.IsCancellationRequested
                ? null
                : _uiFactory.CreateAndInitialize_MultiplePlatformsPopup_PlayingAround());

            using (popupError)
            {
                if (token.IsCancellationRequested) { return defVal; }
                await viewContext.ShowModal(popupError, token);
            }

            return defVal;
        }
        /// <summary>
        /// Same flow as ShowErrorOnBonusResponseException, but for codes 12 and 1101, and with an
        /// oops popup whose texts are fixed here.
        /// </summary>
        public async Task<T> ShowErrorOnBonusAlreadyPlayedResponseException<T>(
            Func<Task<T>> funcOfTask, IViewContext viewContext, T defVal, CancellationToken token)
        {
            Guard.EnsureThread(Guard.ThreadType.MainUi);
            try
            {
                return await funcOfTask();
            }
            catch (ApiResponseException ex)
            {
                if (Array.BinarySearch(_bonusAlreadyPlayedCodes, ex.ErrorCode) < 0)
                    throw;
            }

            if (token.IsCancellationRequested) { return defVal; }

            var textDescriptor = new PopupTextDescriptor("Aw, Shucks!","SORRY, THIS BONUS GAME WAS ALREADY FINISHED ON ANOTHER DEVICE.","LOBBY");
            var popupError = await TaskUtils.Run(() => token.IsCancellationRequested
                ? null
                : _uiFactory.CreateOopsPopup(textDescriptor));

            using (popupError)
            {
                if (token.IsCancellationRequested) { return defVal; }
                await viewContext.ShowModal(popupError, token);
            }

            return defVal;
        }

        /// <summary>
        /// Restore codes, also kept sorted for BinarySearch. The field is declared after
        /// ShowBonusRestore, but field initializers run before the constructor body, so the array
        /// is ready for any call.
        /// </summary>
        private readonly long[] _bonusRestoreCodes = {37,1104, 8888};

        /// <summary>
        /// Catches every ApiResponseException without looking at its code and runs the optional
        /// func callback before the cancellation check. It then shows the generic error popup, so
        /// func fires even when no popup follows.
        /// </summary>
        public async Task<T> ShowErrorOnApiResponseException<T>(
            Func<Task<T>> funcOfTask, IViewContext viewContext, T defaultValue, CancellationToken token,
            Action func = null)
        {
            Guard.EnsureThread(Guard.ThreadType.MainUi);
            try
            {
                return await funcOfTask();
            }
            catch (ApiResponseException)
            {
                func?.Invoke();
            }

            if (token.IsCancellationRequested) { return defaultValue; }

            using (var popup = await TaskUtils.Run(() => token.IsCancellationRequested
                ? null
                : _errorsUIFactory.CreateErrorOccurredPopup(OkButtonType.InfoButton)))
            {
                if (token.IsCancellationRequested) { return defaultValue; }

                await viewContext.ShowModal(popup, token);

                return defaultValue;
            }
        }

        /// <summary>
        /// Single-entry table, so BinarySearch matches -888 only.
        /// </summary>
        private readonly long[] _machineLockedCodes = {-888};

        /// <summary>
        /// Like ShowErrorOnApiResponseException, except that func runs only for codes in
        /// _machineLockedCodes; any other code is rethrown before func is reached.
        /// </summary>
        public async Task<T> ShowErrorOnMachineLocked<T>(
            Func<Task<T>> funcOfTask, IViewContext viewContext, T defVal, CancellationToken token,
            Action func = null)
        {
            Guard.EnsureThread(Guard.ThreadType.MainUi);
            try
            {
                return await funcOfTask();
            }
            catch (ApiResponseException ex)
            {
                if (Array.BinarySearch(_machineLockedCodes, ex.ErrorCode) < 0)
                    throw;

                func?.Invoke();
            }

            if (token.IsCancellationRequested) { return defVal; }

            var popupError = await TaskUtils.Run(() => token.IsCancellationRequested
                ? null
                : _uiFactory.CreateMachineLockedPopup());

            using (popupError)
            {
                if (token.IsCancellationRequested) { return defVal; }
                await viewContext.ShowModal(popupError, token);
            }

            return defVal;
        }
    }
}
