namespace BRITEVEX.Shared.Assets.Logic
{
    using System.IO;

    using Core.Storage;
    using global::RemoteResources;
    using BRITEVEX.Shared.Common;

    /// <summary>
    /// Downloaded asset packages, kept as files of the remote assets directory.
    /// </summary>
    public class RemoteAssetsStorage : IRemoteResourceStorage
    {
        private readonly IDeviceInfo _deviceInfo;

        public RemoteAssetsStorage(IDirectory directory, IDeviceInfo deviceInfo)
        {
            Directory = directory;
            _deviceInfo = deviceInfo;
        }

        public IDirectory Directory { get; private set; }

        public Stream OpenRead(string path)
        {
            return Directory.File(path).Open(XFileMode.Read);
        }

        public Stream OpenReadWrite(string path)
        {
            return Directory.File(path).Open(XFileMode.ReadWrite);
        }

        public void DeleteFile(string path)
        {
            Directory.File(path).Delete();
        }

        /// <summary>
        /// A missing file reports 0.
        /// </summary>
        public int GetFileSize(string path)
        {
            var file = Directory.File(path);
            return file.Exists ? (int)file.Size : 0;
        }

        public long GetAvailableSpace()
        {
            return _deviceInfo.AvailableFreeSpace;
        }
    }
}
