/*
 * Result of an operation that may be cancelled, optionally carrying a typed value.
 */
namespace Core
{
    public interface IOperationResult
    {
        bool IsCancelled { get; }
    }

    public interface IOperationResult<out T> : IOperationResult
    {
        T Result { get; }
    }
}
