/*
 * Exposes a local file-system directory through IFileStorage. Names are resolved against
 * RootDirectory, or used as given when it is null, and opened read-only. Sub-storages and zip
 * archives are created from paths under the same root. Dispose does nothing, since the storage
 * keeps only the root string; streams it returns belong to the caller.
 */
using System;
using System.IO;

namespace Evtero.Storage
{
    public class FileStorage : Disposable, IFileStorage
    {
        public FileStorage(string rootDir)
        {
            RootDirectory = rootDir;
        }

        public override string ToString()
        {
            return String.Format("FileStorage(RootDirectory: {0})", RootDirectory);
        }

        protected override void Dispose(bool disposing)
        {

        }

        public string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public string CombinePath(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public bool StreamExists(string name)
        {
            // Path.GetFullPath normalizes segments such as ".." in the combined path, and a rooted
            // name replaces RootDirectory entirely under Path.Combine.
            var path = RootDirectory != null ? Path.GetFullPath(Path.Combine(RootDirectory, name)) : name;
            return File.Exists(path);
        }

        public Stream OpenStream(string name)
        {
            // A null name or a missing file yields null rather than an exception; the caller must
            // dispose any stream returned.
            Stream result = null;
            if (name != null)
            {
                var path = RootDirectory != null ? Path.GetFullPath(Path.Combine(RootDirectory, name)) : name;
                if (File.Exists(path))
                {
                    result = File.OpenRead(path);
                }
            }
            return result;
        }

        public string RootDirectory { get; set; }

        public IFileStorage CreateSubStorage(string directory)
        {
            // The child root is this root joined with directory, without normalization, and the
            // child resolves its names against it.
            return new FileStorage(Path.Combine(RootDirectory, directory));
        }

        /// <summary>
        /// Opens the named archive under RootDirectory; the archive owns the file stream.
        /// </summary>
        public Zip.ZipArchive CreateZipArchive(string name, bool caseSensitive)
        {
            return new Zip.ZipArchive(File.OpenRead(Path.Combine(RootDirectory, name)), caseSensitive);
        }

        #region IFileStorage implementation

        public StorageEntry[] GetEntries()
        {
            var dirInfo = new DirectoryInfo(RootDirectory);
            // Lists only the immediate children of RootDirectory, files and directories together,
            // each with its full path rather than a name relative to the root.
            var infos = dirInfo.GetFileSystemInfos();
            var res = new StorageEntry[infos.Length];

            for (var i = 0; i < infos.Length; ++i)
            {
                var entryType = (infos[i] is DirectoryInfo) ? StorageEntry.EntryType.Directory : StorageEntry.EntryType.File;
                res[i] = new StorageEntry(entryType, infos[i].FullName);
            }

            return res;
        }

        #endregion IFileStorage implementation
    }
}
