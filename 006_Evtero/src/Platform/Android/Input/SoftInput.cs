/*
 * Drives the Android on-screen keyboard for the game view and carries text between it and the
 * engine. Text changes and Done from the view's InputConnection are handed to the view's event
 * queue as DoTextEvent and DoDoneEvent, and each handler waits for them. Show and hide must touch
 * the InputMethodManager on the main thread. They run inline when already on it, and are
 * marshalled there otherwise. SetTextImpl sends engine-side text back into the connection on the
 * main thread, but skips text equal to the last text that came from the IME.
 */
using System;
using Evtero.Input;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Evtero.Platform.Android.Input
{
    class SoftInput : AbstractSoftInput
    {
        private readonly InputMethodManager _manager;
        private readonly AndroidView _view;
        private readonly InputConnection _inputConnection;
        /// <summary>
        /// The last text reported by the connection. It is volatile because it is written in the
        /// connection callback and read by SetTextImpl, which can run on other threads.
        /// </summary>
        private volatile string _text;

        public SoftInput(AndroidActivity activity, AndroidView view)
        {
            _view = view;

            _inputConnection = _view.InputConnection;

            _manager = (InputMethodManager)InputMethodManager.FromContext(activity);
            _inputConnection.Done += _connection_Done;
            _inputConnection.TextChanged += _connection_TextChanged;
        }

        private void _connection_TextChanged(string text)
        {
            _text = text;
            // The queued action reads the _text field when it runs, rather than the text
            // parameter.
            using (var runnable = new ActionRunnable(() => DoTextEvent(_text)))
            {
                _view.QueueEvent(runnable);
                runnable.WaitOne();
            }
        }

        private void _connection_Done()
        {
            using (var runnable = new ActionRunnable(DoDoneEvent))
            {
                _view.QueueEvent(runnable);
                runnable.WaitOne();
            }
        }

        protected override void ShowImpl(SoftInputData inputData)
        {
            // Compares managed thread ids to decide whether the call can run inline or must be
            // posted to the main thread.
            if (System.Environment.CurrentManagedThreadId == _view.MainThreadEnvironment.ManagedThreadId)
            {
                DoShow(inputData);
            }
            else
            {
                _view.MainThreadEnvironment.MarshalAsync(DoShow, inputData);
            }
        }

        private void DoShow(SoftInputData data)
        {
            // The input type is set before RestartInput, so the restarted IME session picks up the
            // new keyboard kind, such as number or password.
            _view.InputType = MapInputType(data.InputType);

            // A zero Handle means the view's Java peer is gone. The IME calls are skipped, but the
            // text and show event are still processed.
            if (_view.Handle != IntPtr.Zero)
            {
                _manager.RestartInput(_view);

                _manager.ShowSoftInput(_view, ShowFlags.Forced);
            }

            // SetText raises TextChanged, so _connection_TextChanged runs here and queues
            // DoTextEvent before the show event is queued.
            _inputConnection.SetText(data.Text);
            using (var e = new ActionRunnable(DoShowEvent))
            {
                _view.QueueEvent(e);
                e.WaitOne();
            }
        }

        protected override void HideImpl()
        {
            if (System.Environment.CurrentManagedThreadId == _view.MainThreadEnvironment.ManagedThreadId)
            {
                DoHide();
            }
            else
            {
                _view.MainThreadEnvironment.MarshalAsync(DoHide);
            }
        }

        void DoHide()
        {
            // As in DoShow, the IME is only asked to hide while the view's Java peer still exists.
            if (_view.Handle != IntPtr.Zero)
            {
                _manager.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);
            }

            using (var e = new ActionRunnable(DoHideEvent))
            {
                _view.QueueEvent(e);
                e.WaitOne();
            }
        }

        protected override void SetTextImpl(string text)
        {
            // Stops echoes. When the IME reports "abc" and the engine passes "abc" back, it
            // matches _text and is not sent back into the connection.
            if (text != _text)
            {
                _view.MainThreadEnvironment.MarshalAsync(
                    // IME thread
                    (string t) =>
                    {
                        if (_inputConnection != null)
                        {
                            _inputConnection.SetText(t);
                        }
                    }, text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inputConnection.Done -= _connection_Done;
                _inputConnection.TextChanged -= _connection_TextChanged;
              
            }
        }

        /// <summary>
        /// Maps engine input kinds to Android input type flags. For example, Password gives
        /// ClassText | TextVariationPassword. Any value not listed falls back to plain ClassText.
        /// </summary>
        private static InputTypes MapInputType(SoftInputType inputType)
        {
            InputTypes stype;

            switch (inputType)
            {
                case SoftInputType.Number:
                    stype = InputTypes.ClassNumber;
                    break;
                case SoftInputType.EmailAddress:
                    stype = InputTypes.TextVariationEmailAddress | InputTypes.ClassText;
                    break;
                case SoftInputType.Password:
                    stype = InputTypes.TextVariationPassword | InputTypes.ClassText;
                    break;
                default:
                    stype = InputTypes.ClassText;
                    break;
            }

            return stype;
        }
    }


}
