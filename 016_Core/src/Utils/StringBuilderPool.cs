/*
 * Shares StringBuilder instances by locking around the unsynchronized ObjectPool; the pool starts
 * empty and creates builders of capacity 1000 on demand.
 */
using System.Text;

namespace Core.Utils
{
    internal static class StringBuilderPool
    {
        private const int BuilderLength = 1000;
        private static readonly ObjectPool<StringBuilder> Builders;

        static StringBuilderPool()
        {
            Builders = new ObjectPool<StringBuilder>(() => new StringBuilder(BuilderLength), 0);
        }

        internal static StringBuilder Get()
        {
            lock (Builders)
            {
                return Builders.TakeOne();
            }
        }

        internal static void Return(StringBuilder builder)
        {
            lock (Builders)
            {
                builder.Clear();
                // Builders that grew past 1000 are shrunk after clearing, so the pool does not
                // keep large buffers alive.
                if (builder.Capacity > BuilderLength)
                {
                    builder.Capacity = BuilderLength;
                }
                Builders.Return(builder);
            }
        }
    }
}
