using System.Threading.Tasks;

namespace SF.Common.Controllers.Infra
{
    /// <summary>
    /// A controller that ends with a value: Result completes on the first Complete; later calls are
    /// ignored.
    /// </summary>
    public abstract class ControllerWithResultBase<T> : ControllerBase
    {
        private readonly TaskCompletionSource<T> _result = new TaskCompletionSource<T>();

        public Task<T> Result => _result.Task;

        protected void Complete(T result)
        {
            _result.TrySetResult(result);
        }

        /// <summary>
        /// Completes with the default value of T, 0 for a number.
        /// </summary>
        protected void Complete()
        {
            Complete(default(T));
        }

        public override void Close()
        {
            Complete(default(T));
        }
    }

    public abstract class ControllerWithResultBase : ControllerWithResultBase<Evtero.Unit>
    {
    }
}
