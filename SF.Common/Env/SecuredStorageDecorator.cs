using System.Collections.Generic;
using Core.Settings;

namespace SF.Common.Env
{
    /// <summary>
    /// Serves a key-value storage kept in the app's private secure settings directory as the
    /// secure storage.
    /// </summary>
    public class SecuredStorageDecorator : ISecureKeyValueStorage
    {
        private readonly IKeyValueStorage _storage;

        public SecuredStorageDecorator(IKeyValueStorage storage)
        {
            _storage = storage;
        }

        public T Get<T>(string key, T defaultValue) => _storage.Get(key, defaultValue);

        public bool TryGet<T>(string key, out T value) => _storage.TryGet(key, out value);

        public void Put<T>(string key, T value) => _storage.Put(key, value);

        public void Clear() => _storage.Clear();

        public bool IsSet<T>(string key) => _storage.IsSet<T>(key);

        public void Remove(string key) => _storage.Remove(key);

        public IList<string> GetAllKeys() => _storage.GetAllKeys();
    }
}
