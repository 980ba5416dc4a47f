using Evtero.Zip;

namespace Evtero.Storage
{
    public static class FileStorageExtensions
    {
        /// <summary>
        /// Opens the named archive of the storage, names inside it matched case-insensitively; null
        /// when the storage has no such file.
        /// </summary>
        public static ZipArchive CreateZipArchive(this IStorage storage, string name)
        {
            var stream = storage.OpenStream(name);
            return stream != null ? new ZipArchive(stream, false) : null;
        }
    }
}
