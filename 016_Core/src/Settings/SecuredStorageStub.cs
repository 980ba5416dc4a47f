/*
 * Key-value storage that keeps nothing. Writes, removals and clears are ignored, reads return the
 * supplied default or report the key as missing, and GetAllKeys returns a new empty list each
 * time.
 */
using System.Collections.Generic;

namespace Core.Settings
{
    public class SecuredStorageStub : ISecureKeyValueStorage, IKeyValueStorage
    {
        public T Get<T>(string key, T defaultValue)
        {
            return defaultValue;
        }

        public bool TryGet<T>(string key, out T value)
        {
            value = default(T);
            return false;
        }

        public void Put<T>(string key, T value)
        {
        }

        public void Clear()
        {
        }

        public bool IsSet<T>(string key)
        {
            return false;
        }

        public void Remove(string key)
        {
        }

        public IList<string> GetAllKeys()
        {
            return new List<string>();
        }
    }
}
