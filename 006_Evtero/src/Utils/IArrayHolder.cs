/*
 * Exposes an array. Because T is covariant, an IArrayHolder<string> can serve as an
 * IArrayHolder<object>.
 */
namespace Evtero.Utils
{
    public interface IArrayHolder<out T>
    {
        T[] Array { get; }
    }
}
