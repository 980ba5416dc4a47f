namespace SF.Common
{
    /// <summary>
    /// Something the back button can dismiss while it is registered on the navigation stack.
    /// </summary>
    public interface ICancallable
    {
        void Cancel();
    }

    /// <summary>
    /// Something the accept key can confirm while it is registered on the navigation stack.
    /// </summary>
    public interface IAcceptable
    {
        void Accept();
    }

    /// <summary>
    /// Runs the action when the back key cancels it.
    /// </summary>
    public class ActionCancellable : ICancallable
    {
        private readonly System.Action _cancel;

        public ActionCancellable(System.Action cancel)
        {
            _cancel = cancel;
        }

        public void Cancel()
        {
            _cancel();
        }
    }
}
