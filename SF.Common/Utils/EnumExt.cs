using System;
using System.Linq;

namespace SF.Common.Utils
{
    public static class EnumExt
    {
        /// <summary>
        /// Each value once, in the order of the values: a name that is another name of a value
        /// adds no entry.
        /// </summary>
        public static T[] EnumToArray<T>() where T : struct
        {
            return ((T[])Enum.GetValues(typeof(T))).Distinct().ToArray();
        }
    }
}
