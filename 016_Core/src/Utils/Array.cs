/*
 * One shared zero-length array per element type, so empty arrays need no new allocation.
 */
namespace Core.Utils
{
    public class Array<T>
    {
        public static readonly T[] Empty = new T[0];
    }
}
