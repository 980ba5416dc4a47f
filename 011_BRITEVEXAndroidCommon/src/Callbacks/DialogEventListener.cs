namespace BRITEVEX.Android.Common.Callbacks
{
    using System;
    using global::Android.Content;

    /// <summary>
    /// <para> Combines for <see cref="IDialogInterfaceOnClickListener"/> and <see cref="IDialogInterfaceOnCancelListener"/>. </para>
    /// Invokes given action on any callback.
    /// </summary>
    internal class DialogEventListener : Java.Lang.Object, IDialogInterfaceOnClickListener, IDialogInterfaceOnCancelListener
    {
        /// <summary>
        /// <para> The action invoked on any callback. </para>
        /// </summary>
        private readonly Action _action;

        /// <summary>
        /// <para> Initializes a new instance of the DialogEventListener class. </para>
        /// </summary>
        /// <param name="action"> Action invoked on dialog event. </param>
        public DialogEventListener(Action action)
        {
            // One action serves both callbacks, so the caller cannot tell a button click from a
            // cancel.
            _action = action;
        }

        /// <summary>
        /// <para> Called on button click. </para>
        /// </summary>
        /// <param name="dialog"> Dialog instance. </param>
        /// <param name="which"> Clicked button. </param>
        public void OnClick(IDialogInterface dialog, int which)
        {
            // The value of which is ignored. Positive, negative and neutral buttons all run the
            // same action.
            _action();
        }

        /// <summary>
        /// <para> Called when the dialog cancelled. </para>
        /// </summary>
        /// <param name="dialog"> Dialog instance. </param>
        public void OnCancel(IDialogInterface dialog)
        {
            // Cancelling the dialog, for example with the back key, runs the same action as a
            // click.
            _action();
        }
    }
}
