/*
 * Chooses an equality comparer for a type. Primitive types get the framework default, a fixed set
 * of geometry, color and string types get a shared singleton comparer, and every other type gets
 * null. StringEqualityComparer compares by ordinal value through string.Equals and hashes with
 * string.GetHashCode.
 */
namespace Evtero.Utils {
    public class StringEqualityComparer : System.Collections.Generic.IEqualityComparer<string> {
        public bool Equals(string x, string y)
        {
            // The first argument is dereferenced, so x must not be null, while a null y simply
            // compares unequal.
            return x.Equals(y);
        }

        public int GetHashCode(string obj)
        {
            return obj.GetHashCode();
        }
    }

    public class EqualityComparersFactory : IEqualityComparersFactory {
        /// <summary>
        /// Comparers&lt;T&gt; reads this field once per T, in its static initializer, so replacing
        /// it later does not affect comparers already resolved.
        /// </summary>
        public static IEqualityComparersFactory DefaultFactory = new EqualityComparersFactory();

        public System.Collections.Generic.IEqualityComparer<T> GetComparer<T>()
        {
            // IsPrimitive covers bool, char, IntPtr and the built-in integer and floating types.
            // It does not cover decimal, string or enums, which fall through to the checks below.
            if (System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(T)).IsPrimitive)
            {
                return System.Collections.Generic.EqualityComparer<T>.Default;
            }
            if (typeof(T) == typeof (Vector2D))
            {
                // The cast succeeds because T was just tested to be exactly this type, and the
                // comparer instance is shared by every caller through StaticSingleton.
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<Vector2EqualityComparer>.Instance;
            }
            if (typeof (T) == typeof (Size))
            {
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<SizeEqualityComparer>.Instance;
            }
            if (typeof (T) == typeof (Point))
            {
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<PointEqualityComparer>.Instance;
            }
            if (typeof (T) == typeof (Color))
            {
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<ColorEqualityComparer>.Instance;
            }
            if (typeof (T) == typeof (ColorF))
            {
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<ColorFEqualityComparer>.Instance;
            }
            if (typeof (T) == typeof (Rectangle))
            {
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<RectangleEqualityComparer>.Instance;
            }
            if (typeof(T) == typeof(string))
            {
                return (System.Collections.Generic.IEqualityComparer<T>)StaticSingleton<StringEqualityComparer>.Instance;
            }
            // Unlisted types, including enums, get null.
            return null;
        }
    }
}
