using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Settings;
using Core.Storage;

namespace BRITEVEX.Arena
{
    /// <summary>
    /// Keeps each value in a file of its own, named after its key, in one directory; the directory
    /// is created on the first write.
    /// </summary>
    public class FilePerKeyValueStorage : IKeyValueStorage
    {
        private readonly IDirectory _directory;
        private readonly IObjectSerializer _serializer;
        private readonly object _sync = new object();

        public FilePerKeyValueStorage(IDirectory directory, IObjectSerializer serializer)
        {
            _directory = directory;
            _serializer = serializer;
        }

        public T Get<T>(string key, T defaultValue)
        {
            T value;
            return TryGet(key, out value) ? value : defaultValue;
        }

        public bool TryGet<T>(string key, out T value)
        {
            lock (_sync)
            {
                var file = _directory.File(key);
                if (!_directory.Exists || !file.Exists)
                {
                    value = default(T);
                    return false;
                }

                using (var stream = file.Open(XFileMode.Read))
                {
                    value = _serializer.Read<T>(stream);
                }
                return true;
            }
        }

        public void Put<T>(string key, T value)
        {
            lock (_sync)
            {
                if (!_directory.Exists)
                {
                    _directory.Create();
                }

                using (var stream = _directory.File(key).Open(XFileMode.Write))
                {
                    _serializer.Write(stream, value);
                }
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                if (!_directory.Exists)
                {
                    return;
                }

                foreach (var file in _directory.GetFiles("*"))
                {
                    file.Delete();
                }
            }
        }

        public bool IsSet<T>(string key)
        {
            lock (_sync)
            {
                return _directory.Exists && _directory.File(key).Exists;
            }
        }

        public void Remove(string key)
        {
            lock (_sync)
            {
                var file = _directory.File(key);
                if (_directory.Exists && file.Exists)
                {
                    file.Delete();
                }
            }
        }

        public IList<string> GetAllKeys()
        {
            lock (_sync)
            {
                if (!_directory.Exists)
                {
                    return new List<string>();
                }

                return _directory.GetFiles("*").Select(f => Path.GetFileName(f.Path)).ToList();
            }
        }
    }
}
