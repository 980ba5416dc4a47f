using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.Storage;

// The engine and the app keep some state in statics (the guard's game thread, the timers' default
// pulse, the log config), as on a device that runs one game: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests.Arena
{
    internal static class ArenaKit
    {
        /// <summary>
        /// The repository's root folder, three levels above this source file.
        /// </summary>
        public static string RepoRoot => Root();

        private static string Root([CallerFilePath] string path = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", "..", ".."));
        }
    }

    /// <summary>
    /// A folder on disk as the game's storage sees it.
    /// </summary>
    internal class DiskDirectory : IDirectory
    {
        public DiskDirectory(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public bool Exists => Directory.Exists(Path);
        public void Create() => Directory.CreateDirectory(Path);
        public IDirectory Subdirectory(string name) => new DiskDirectory(System.IO.Path.Combine(Path, name));
        public IFile File(string name) => new DiskFile(System.IO.Path.Combine(Path, name));
        public IFile[] GetFiles(string pattern) => Directory.GetFiles(Path, pattern).Select(f => (IFile)new DiskFile(f)).ToArray();
        public IDirectory[] GetDirectories(string pattern) => Directory.GetDirectories(Path, pattern).Select(d => (IDirectory)new DiskDirectory(d)).ToArray();
    }

    internal class DiskFile : IFile
    {
        public DiskFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public bool Exists => System.IO.File.Exists(Path);
        public long Size => new FileInfo(Path).Length;
        public DateTime LastWriteTime => System.IO.File.GetLastWriteTime(Path);
        public DateTime CreationTime => System.IO.File.GetCreationTime(Path);
        public void Delete() => System.IO.File.Delete(Path);
        public void DeleteSafe() => System.IO.File.Delete(Path);

        public Stream Open(XFileMode mode)
        {
            switch (mode)
            {
                case XFileMode.Read:
                    return System.IO.File.OpenRead(Path);
                case XFileMode.Write:
                    return new FileStream(Path, FileMode.Create, FileAccess.Write);
                default:
                    return new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
        }
    }
}
