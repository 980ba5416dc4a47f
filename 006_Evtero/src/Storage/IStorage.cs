/*
 * Defines read-only storage abstractions: IStorage checks for and opens named streams and handles
 * path strings, while IFileStorage adds a settable root, sub-storages and a listing of
 * StorageEntry values, each pairing a path with a file-or-directory kind.
 */
using System;

namespace Evtero.Storage
{
    #region StorageEntry

    public struct StorageEntry
    {
        public enum EntryType { File, Directory, }

        /// <summary>
        /// The form of the path depends on the storage: FileStorage stores full file-system paths,
        /// ZipStorage stores archive entry names.
        /// </summary>
        public readonly string Path;
        public readonly EntryType Type;

        public StorageEntry(EntryType entryType, string path)
        {
            Path = path;
            Type = entryType;
        }

        #region System.Object 

        public override string ToString()
        {
            return String.Format("{0} [{1}]", Type, Path);
        }

        #endregion System.Object 
    }

    #endregion StorageEntry

    public interface IStorage : IDisposable
    {
        bool StreamExists(string name);

        System.IO.Stream OpenStream(string name);

        string GetDirectoryName(string path);

        string GetFileName(string path);

        string CombinePath(string path1, string path2);
    }

    public interface IFileStorage : IStorage
    {
        string RootDirectory { get; set; }

        IFileStorage CreateSubStorage(string directory);

        StorageEntry[] GetEntries();
    }
}
