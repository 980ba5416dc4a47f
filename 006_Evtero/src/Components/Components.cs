/*
 * Pairs an array with a Count; as a struct, copies share the array but not the count.
 */
namespace Evtero.Components
{
    public struct Components<T>
    {
        public T[] Collection;
        public int Count;
    }
}
