using System;
using System.IO;
using System.Linq;

namespace Core.Storage
{
    /// <summary>
    /// Storage over the device's file system; paths are the file system's own.
    /// </summary>
    public class XStorage : IStorage
    {
        public IDirectory CreateDirectory(string path)
        {
            var directory = new XDirectory(path);
            directory.Create();
            return directory;
        }

        public IDirectory OpenDirectory(string path)
        {
            return new XDirectory(path);
        }

        public IFile OpenFile(string path)
        {
            return new XFile(path);
        }
    }

    public class XDirectory : IDirectory
    {
        public XDirectory(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public bool Exists
        {
            get { return Directory.Exists(Path); }
        }

        public void Create()
        {
            Directory.CreateDirectory(Path);
        }

        public IDirectory Subdirectory(string name)
        {
            return new XDirectory(System.IO.Path.Combine(Path, name));
        }

        public IFile File(string name)
        {
            return new XFile(System.IO.Path.Combine(Path, name));
        }

        public IFile[] GetFiles(string pattern)
        {
            return Exists ? Directory.GetFiles(Path, pattern).Select(f => (IFile)new XFile(f)).ToArray() : new IFile[0];
        }

        public IDirectory[] GetDirectories(string pattern)
        {
            return Exists ? Directory.GetDirectories(Path, pattern).Select(d => (IDirectory)new XDirectory(d)).ToArray() : new IDirectory[0];
        }
    }

    /// <summary>
    /// Write replaces the file's content; ReadWrite opens it, creating it when missing.
    /// </summary>
    public class XFile : IFile
    {
        public XFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public bool Exists
        {
            get { return System.IO.File.Exists(Path); }
        }

        public long Size
        {
            get { return new FileInfo(Path).Length; }
        }

        public DateTime LastWriteTime
        {
            get { return System.IO.File.GetLastWriteTime(Path); }
        }

        public DateTime CreationTime
        {
            get { return System.IO.File.GetCreationTime(Path); }
        }

        public Stream Open(XFileMode mode)
        {
            switch (mode)
            {
                case XFileMode.Read:
                    return new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
                case XFileMode.Write:
                    return new FileStream(Path, FileMode.Create, FileAccess.Write, FileShare.None);
                default:
                    return new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
        }

        public void Delete()
        {
            System.IO.File.Delete(Path);
        }

        public void DeleteSafe()
        {
            try
            {
                Delete();
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
