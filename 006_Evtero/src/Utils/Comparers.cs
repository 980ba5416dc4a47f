/*
 * Provides comparison predicates for a type T, both as static methods and as cached Func delegates
 * that callers can reuse. Equals and NotEqual use the comparer that the default factory picks for
 * T. That comparer is looked up once, when the generic class is first used.
 */
namespace Evtero.Utils {
    public static class Comparers<T> {
        /// <summary>
        /// The factory returns null for types it does not cover, and calling Equals on a null
        /// comparer throws, so Equals and NotEqual need a T that the factory handles.
        /// </summary>
        private static readonly System.Collections.Generic.IEqualityComparer<T> Comparer = EqualityComparersFactory.DefaultFactory.GetComparer<T>();

        public static bool Never(T t1, T t2)
        {
            return false;
        }

        public static bool Always(T t1, T t2)
        {
            return true;
        }

        public static bool Equals(T t1, T t2)
        {
            return Comparer.Equals(t1, t2);
        }

        public static bool NotEqual(T t1, T t2)
        {
            return !Comparer.Equals(t1, t2);
        }

        public static readonly System.Func<T, T, bool> NeverDelegate = Never;
        public static readonly System.Func<T, T, bool> AlwaysDelegate = Always;
        public static readonly System.Func<T, T, bool> EqualsDelegate = Equals;
        public static readonly System.Func<T, T, bool> NotEqualDelegate = NotEqual;
    }
}
