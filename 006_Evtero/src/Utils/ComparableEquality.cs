/*
 * Wraps a comparable value so that equality means CompareTo returns zero.
 */
using System;

namespace Evtero.Utils {
    public class ComparableEquality<T> : IEquatable<ComparableEquality<T>> where T : IComparable {
        public bool Equals(ComparableEquality<T> other) {
            return Value.CompareTo(other.Value) == 0;
        }

        public T Value;
    }
}
