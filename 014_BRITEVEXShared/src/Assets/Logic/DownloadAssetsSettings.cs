/*
 * Decides whether assets come from a server by looking for an "assets.version" stream in asset
 * storage. When the stream exists, its first line is parsed into the version and the download flag
 * is true. Otherwise the flag is false and the version is null. The constructor reads the settings
 * once, so both read-only fields stay fixed for the object's life.
 */
using ContentSystem;
using System;
using Evtero.Storage;
using Newtonsoft.Json;
using XLog;
using IO = System.IO;

namespace BRITEVEX.Shared.Assets.Logic
{
    public class DownloadAssetsSettings
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("DownloadAssetsSettings");

        public readonly bool DownloadFromServer;
        public readonly Version RemoteAssetsVersion;

        public DownloadAssetsSettings(IFileStorage assetStorage)
        {
            var settings = GetRemoteAssetsSettings(assetStorage);

            DownloadFromServer = settings.Item1;
            RemoteAssetsVersion = settings.Item2;
        }

        /// <summary>
        /// Any failure is rethrown as ContentException with the original as inner exception, so
        /// construction fails rather than falling back to no download. This includes an empty file,
        /// where ReadLine returns null, or a first line Version.Parse rejects.
        /// </summary>
        private static Tuple<bool, Version> GetRemoteAssetsSettings(IFileStorage assetStorage)
        {
            Log.Debug("Getting remote assets settings");

            try
            {
                if (assetStorage.StreamExists("assets.version"))
                {
                    using (var stream = assetStorage.OpenStream("assets.version"))
                    using (var reader = new IO.StreamReader(stream))
                    {
                        var version = Version.Parse(reader.ReadLine());
                        return new Tuple<bool, Version>(true, version);
                    }
                }
                else
                {
                    Log.Trace(string.Format("\"{0}\" doesn't exist in asset storage", "assets.version"));
                    return new Tuple<bool, Version>(false, null);
                }
            }
            catch (Exception ex)
            {
                throw new ContentException("Unable to read remote assets settings", ex);
            }        
        }
    }
}
