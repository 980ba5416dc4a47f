using System.IO;

namespace RemoteResources
{
    /// <summary>
    /// The place downloaded files are kept, addressed by resource file name.
    /// </summary>
    public interface IRemoteResourceStorage
    {
        Stream OpenRead(string path);

        Stream OpenReadWrite(string path);

        void DeleteFile(string path);

        /// <summary>
        /// 0 for a missing file.
        /// </summary>
        int GetFileSize(string path);

        long GetAvailableSpace();
    }

    /// <summary>
    /// A storage that can also read the description a stored file carries.
    /// </summary>
    public interface IRemoteResourceStorage<TDescription> : IRemoteResourceStorage
    {
        TDescription GetResourceDescription(string path);
    }
}
