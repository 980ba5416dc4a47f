/*
 * Checks that a downloaded resource file is a readable zip archive by opening it from storage and
 * testing the archive.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
    using System;

    using Evtero.Zip;
    using global::RemoteResources;
    using XLog;

    public class RemoteResourceVerifier : IRemoteResourceVerifier
    {
        private readonly IRemoteResourceStorage _storage;

        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteResourceVerifier");

        public RemoteResourceVerifier(IRemoteResourceStorage storage)
        {
            _storage = storage;
        }

        /// <summary>
        /// Returns TestArchive's result. Any exception, such as a missing file or a corrupt
        /// archive, is logged with the file name and turns into false, so callers get only a yes or
        /// no.
        /// </summary>
        public bool Verify<TBundleId>(IDownloadable<TBundleId> resource, bool thorough)
        {
            try
            {
                using (var stream = _storage.OpenRead(resource.FileName))
                {
                    if (thorough)
                    {   
                        // leaveOpen leaves the stream to the outer using. Compression methods the
                        // library does not support are not treated as errors when the archive is
                        // opened.
                        using (var zipArchive = new ZipArchive<FullZipStrategy>(stream, leaveOpen: true, throwIfCompressionMethodNotSupported: false))
                        {
                            return zipArchive.TestArchive();
                        }
                    }

                    using (var zipArchive = new ZipArchive<FullZipStrategy>(stream, leaveOpen: true, throwIfCompressionMethodNotSupported: false))
                    {
                        return zipArchive.TestArchive();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Zip validation failed for remote resource '{resource.FileName}'", ex);
                return false;
            }
        }
    }
}
