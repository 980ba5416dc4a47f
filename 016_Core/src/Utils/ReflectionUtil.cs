/*
 * Caches the GetRuntimeFields array for each type, so reflection runs once per type and later
 * calls return the same array instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Core.Utils
{
    public static class ReflectionUtil
    {
        private static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly object SyncObj = new object();

        public static FieldInfo[] GetFields(object obj)
        {
            return GetFields(obj.GetType());
        }

        public static FieldInfo[] GetFields<T>()
        {
            return GetFields(typeof (T));
        }

        public static FieldInfo[] GetFields(Type type)
        {
            // One lock covers both the lookup and the insert, so concurrent first calls for a type
            // do not write the shared dictionary at once.
            lock (SyncObj)
            {
                FieldInfo[] fieldInfos;
                if (!Cache.TryGetValue(type, out fieldInfos))
                {
                    Cache[type] = fieldInfos = type.GetRuntimeFields().ToArray();
                }
                return fieldInfos;
            }
        }
    }
}
