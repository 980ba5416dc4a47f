/*
 * Wraps an outcome as either a completed value or a cancellation; VoidResult gives one shared
 * value for operations that return nothing.
 */
using System;

namespace Core
{
    public class OperationResult<T> : IOperationResult
    {
        private readonly T _result;
        public readonly bool IsCompleted;

        /// <summary>
        /// No argument means cancelled: reading Result on this instance throws
        /// InvalidOperationException.
        /// </summary>
        public OperationResult()
        {
        }

        /// <summary>
        /// Any value, null included, makes the result completed.
        /// </summary>
        public OperationResult(T result)
        {
            _result = result;
            IsCompleted = true;
        }

        public T Result
        {
            get
            {
                if (!IsCompleted)
                    throw new InvalidOperationException("Result is undefined in Cancelled result");
                return _result;
            }
        }

        public bool IsCancelled
        {
            get { return !IsCompleted; }
        }
    }

    public class VoidResult
    {
        private VoidResult()
        {
        }

        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        public static readonly VoidResult Value = new VoidResult();
    }
}
