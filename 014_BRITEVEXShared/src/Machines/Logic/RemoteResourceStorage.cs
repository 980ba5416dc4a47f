/*
 * Wraps a storage directory and the device info to give the resource system file access, file
 * sizes, free-space checks and a way to read a package's version details. GetResourceDescription
 * opens a stored file as a zip and reads its version.info JSON into a ResourceFileDescription.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
    using System;
    using System.IO;

    using Core.Storage;
    using Evtero.Zip;
    using Newtonsoft.Json;
    using global::RemoteResources;
    using BRITEVEX.Shared.Common;
    using XLog;
    using FileModes = Core.Storage.XFileMode;

    /// <summary>
    /// Mirrors the JSON held in a package's version.info entry, with fields matched by name.
    /// </summary>
    public class ResourceFileDescription
    {
        public string Version;

        public string IconVersion;

        public string MinAppVersion;
    }

    public class RemoteResourceStorage : IRemoteResourceStorage<ResourceFileDescription>, IRemoteResourceStorage
    {
        private readonly IDirectory _directory;

        private readonly IDeviceInfo _deviceInfo;

        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteResourceStorage");

        public RemoteResourceStorage(IDirectory directory, IDeviceInfo deviceInfo)
        {
            _directory = directory;
            _deviceInfo = deviceInfo;
        }

        public Stream OpenRead(string path)
        {
            return _directory.File(path).Open(FileModes.Read);
        }
        
        public Stream OpenReadWrite(string path)
        {
            // The file is opened in Create mode.
            return _directory.File(path).Open(FileModes.Create);
        }
        
        public void DeleteFile(string path)
        {
            _directory.File(path).Delete();
        }

        public int GetFileSize(string path)
        {
            // A missing file counts as size 0, and the long size of an existing file is cast to
            // int.
            if (!_directory.File(path).Exists)
            {
                return 0;
            }
            return (int)_directory.File(path).Size;
        }

        public long GetAvailableSpace()
        {
            // Free space comes from the device, not from the directory.
            return _deviceInfo.AvailableFreeSpace;
        }

        public ResourceFileDescription GetResourceDescription(string path)
        {
            // Any failure, such as a missing or unreadable file or a bad zip or JSON, returns
            // null, as does a zip with no version.info entry. Callers cannot tell these cases
            // apart.
            try
            {
                using (var stream = OpenRead(path))
                using (var zipArchive = new ZipArchive<FullZipStrategy>(stream, leaveOpen: true, throwIfCompressionMethodNotSupported: false))
                {
                    var entry = zipArchive.GetEntry("version.info");
                    if (entry == null)
                        return null;
                    string jsonPackageDescription;
                    using (var reader = new StreamReader(entry.OpenStream()))
                    {
                        jsonPackageDescription = reader.ReadToEnd();
                    }
                    if (jsonPackageDescription == null)
                        return null;
                    return JsonConvert.DeserializeObject<ResourceFileDescription>(jsonPackageDescription);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
