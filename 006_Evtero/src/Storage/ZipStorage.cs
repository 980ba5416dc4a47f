/*
 * Presents a folder inside a zip archive as an IFileStorage. RootDirectory is a '/'-terminated
 * prefix of entry names, and lookups combine it with the requested name. The archive is shared by
 * reference counting: each storage, including each sub-storage, takes a reference when built and
 * releases it on dispose. GetEntries rebuilds one directory level from the archive's flat list of
 * entry names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtero.Utils;
using Evtero.Zip;

namespace Evtero.Storage
{
    public class ZipStorage : Disposable, IFileStorage
    {
        #region Fields :

        ZipArchive _zipArchive;

        #endregion

        ///--------

        #region Constructors :

        public ZipStorage(ZipArchive zipArchive, string rootDir)
        {
            // A trailing '/' lets the root act as a plain prefix in GetEntries; e.g. "fonts"
            // becomes "fonts/", while an empty root stays empty and so matches every entry.
            RootDirectory = String.IsNullOrEmpty(rootDir) || rootDir.EndsWith("/") ? rootDir : rootDir + '/';
            _zipArchive = zipArchive;
            // Balanced by Release in Dispose, so the archive stays referenced while any storage
            // built on it is alive.
            _zipArchive.AddReference();
        }

        public ZipArchive ZipArchive
        {
            get { return _zipArchive; }
        }

        #endregion

        ///--------

        #region System.Object : 

        public override string ToString()
        {
            return String.Format("ZipStorage(ZipPath: {0})", Path.Combine(RootDirectory, _zipArchive.ToString()));
        }

        #endregion

        ///--------

        #region Disposable : 

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _zipArchive.Release();
                // With the field cleared, OpenStream returns null after disposal instead of
                // reading from a released archive.
                _zipArchive = null;
            }
        }

        #endregion

        ///--------

        #region IFileStorage : 

        public string RootDirectory { get; set; }

        public IFileStorage CreateSubStorage(string directory)
        {
            return new ZipStorage(_zipArchive, Path.Combine(RootDirectory, directory));
        }

        public StorageEntry[] GetEntries()
        {
            // somewhat clumsy...
            var setArray = new SetArray<StorageEntry>();
            var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // depth counts the root's segments, e.g. "a/b/" gives 2, so direct children have
            // exactly depth + 1 segments.
            var depth = RootDirectory.Split(separators, StringSplitOptions.RemoveEmptyEntries).Length;

            foreach (var entry in _zipArchive)
            {
                if (entry.Name.StartsWith(RootDirectory))
                {
                    var parts = entry.Name.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    // A file one level below the root is listed as a file; the root's own
                    // directory entry has only depth segments and matches no branch.
                    if (!entry.IsDirectory && parts.Length == depth + 1)
                    {
                        setArray.Add(new StorageEntry(StorageEntry.EntryType.File, entry.Name));
                    }
                    else if (!entry.IsDirectory && parts.Length > depth)
                    {
                        // A deeper file stands for the intermediate directory, rebuilt from its
                        // first depth + 1 segments with '/' separators; e.g. root "a/" and entry
                        // "a/b/c.txt" give "a/b/".
                        var dirName = Path.Combine(parts.Take(depth + 1).ToArray()).Replace('\\', '/') + '/';
                        setArray.Add(new StorageEntry(StorageEntry.EntryType.Directory, dirName));
                    }
                    else if (entry.IsDirectory && parts.Length == depth + 1)
                    {
                        // Explicit directory entries one level down are listed under their own
                        // names; deeper directory entries are skipped.
                        setArray.Add(new StorageEntry(StorageEntry.EntryType.Directory, entry.Name));
                    }
                }
            }

            return setArray.Array;
        }

        #endregion

        ///--------

        #region IStorage : 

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
            // Backslashes produced by Path.Combine on Windows are turned into '/', the separator
            // GetEntries uses for entry names.
            return Path.Combine(path1, path2).Replace('\\', '/');
        }

        public bool StreamExists(string name)
        {
            // A non-empty RootDirectory ends with '/', so Path.Combine simply appends name; a null
            // root means name is already a full entry name.
            var path = RootDirectory != null ? Path.Combine(RootDirectory, name) : name;
            return _zipArchive.ContainsEntry(path);
        }

        public Stream OpenStream(string name)
        {
            Stream result = null;
            if (_zipArchive != null && name != null)
            {
                var path = RootDirectory != null ? Path.Combine(RootDirectory, name) : name;
                result = _zipArchive.OpenStream(path);
                // A non-seekable entry stream is copied into a MemoryStream rewound to the start
                // and the original is disposed, so a non-null result is seekable and owned by the
                // caller.
                if (result != null && !result.CanSeek)
                {
                    var mem = new MemoryStream();
                    result.CopyTo(mem);
                    mem.Seek(0, SeekOrigin.Begin);
                    result.Dispose();
                    result = mem;
                }
            }
            return result;
        }

        #endregion
    }
}
