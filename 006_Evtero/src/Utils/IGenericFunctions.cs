/*
 * One function over a context, plus a generic overload that takes an extra type argument T.
 */
namespace Evtero.Utils
{
    public interface IGenericFunctions<in TContext, out TResult>
    {
        TResult Function(TContext context);

        TResult Function<T>(TContext context);
    }
}
