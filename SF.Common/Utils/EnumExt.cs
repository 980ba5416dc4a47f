using System;

namespace SF.Common.Utils
{
    public static class EnumExt
    {
        public static T[] EnumToArray<T>() where T : struct
        {
            return (T[])Enum.GetValues(typeof(T));
        }
    }
}
