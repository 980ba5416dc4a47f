/*
 * Keeps downloaded remote content consistent with the resource height of the package bundled in
 * the app assets. Init calls InitResources, which reads the height from the bundled zip through
 * ResourceHeight and compares it with the stored DownloadedResourceHeight setting. On a mismatch
 * it calls RemoveRemoteResources, which resolves each named directory from the container through
 * RemoveIfExists and hands existing ones to RemoveAndRecreateDirectory. When the setting has no
 * value yet, the downloaded zip files are probed first to seed it. Errors inside InitResources are
 * caught and logged rather than thrown.
 */
using System;
using System.IO;
using Autofac;
using Core.Storage;
using Evtero.Content;
using Evtero.Storage;
using Evtero.Utils;
using SF.Common.Resources;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Settings;
using XLog;

namespace BRITEVEX.Arena.Load
{
    public class InitConfigurator
    {
        protected static readonly Logger Log = LogManager.Default.GetLogger("InitConfigurator");

        readonly Evtero.Game _platform;
        readonly IComponentContext _componentContext;
        readonly SettingProperty<int> _downloadedResourceHeight;

        public InitConfigurator(Evtero.Game platform, IComponentContext componentContext, ApplicationSettingsProvider applicationSettingsProvider)
        {
            _platform = platform;
            _componentContext = componentContext;
            // The stored height persists across runs; HasValue tells whether any height was ever
            // recorded.
            _downloadedResourceHeight = applicationSettingsProvider.GetProperty<int>("DownloadedResourceHeight");
        }

        protected string PackageName { get { return "solmetor-package.zip"; } }

        public virtual void Init()
        {
            Log.Trace("InitConfigurator Init");
            InitResources();
        }

        void InitResources()
        {
            try
            {
                Log.Trace("InitConfigurator new ResourceHierarchyBuilder");
                var builder = new ResourceHierarchyBuilder(_platform);

                ZipStorage zipfs;
                IHierarchicContentManager mgr;
                zipfs = new ZipStorage(_platform.Platform.FileSystem.AssetStorage.CreateZipArchive(PackageName), string.Empty);
                builder.Build(zipfs);
                mgr = builder.ContentMgr;
                // This is the bundled package's height, the reference that every later comparison
                // uses.
                var result = ResourceHeight(mgr);
                // The manager is disposed before the zip storage it was built from.
                mgr.Dispose();
                zipfs.Dispose();
                // On the first run the bundled height is stored, then each downloaded zip is
                // probed. The first zip whose height differs replaces the stored value, so the
                // check below can detect leftover content of another height.
                if (!_downloadedResourceHeight.HasValue)
                {
                    _downloadedResourceHeight.Value = result;
                    int resourceHeight = 0;
                    var remoteResourcesDirectory = _componentContext.ResolveNamed<IDirectory>("RemoteResourcesDirectory");
                    foreach (var file in remoteResourcesDirectory.GetFiles("*.zip"))
                    {
                        Log.Info("Checking resolution in " + file.Path);
                        try
                        {
                            builder = new ResourceHierarchyBuilder(_platform);
                            Log.Info("Checking hierarchy has been created");
                            var fs = new FileStorage(remoteResourcesDirectory.Path);
                            Log.Info("FileStorage has been created " + remoteResourcesDirectory.Path);
                            var zipFile = fs.CreateZipArchive(file.Path);
                            Log.Info("ZipFile has been created" + file.Path);
                            zipfs = new ZipStorage(zipFile, string.Empty);
                            Log.Info("ZipFileStorage has been created");
                            builder.Build(zipfs);
                            mgr = builder.ContentMgr;
                            resourceHeight = ResourceHeight(mgr);
                            mgr.Dispose();
                            zipfs.Dispose();
                            fs.Dispose();
                            Log.Info("Downloaded resource height is " + resourceHeight);
                        }
                        catch (Exception ex)
                        {
                            // A zip that fails to open or parse is logged and does not stop the
                            // scan.
                            Log.Info(string.Format("Error on checking {0}. Path: {1}, file: {2}", file.Path, remoteResourcesDirectory.Path, file.Path), ex);
                        }

                        if (result != resourceHeight)
                        {
                            _downloadedResourceHeight.Value = resourceHeight;
                            break;
                        }
                    }                        
                }

                // Example: a bundled height of 1080 with a stored 720, whether from an earlier run
                // or a probed zip, deletes the remote directories and stores 1080. A match leaves
                // everything in place.
                if (result != _downloadedResourceHeight)
                {
                    RemoveRemoteResources();
                    _downloadedResourceHeight.Value = result;
                }
            }
            catch (Exception ex)
            {
                Log.Info("Init failed.", ex);
            }
        }

        public void RemoveRemoteResources()
        {
            // Each directory is handled in its own try block, so one failure does not stop the
            // rest.
            RemoveIfExists("RemoteAssetsDirectory");
            RemoveIfExists("RemoteResourcesDirectory");
            RemoveIfExists("RemoteAssetsSettingsDirectory");
            RemoveIfExists("RemoteResourcesSettingsDirectory");
            RemoveIfExists("GameIconsSettingsDirectory");
            RemoveIfExists("ImageCacheDirectory");
        }

        protected virtual int ResourceHeight(IHierarchicContentManager rootContentManager)
        {
            // The height is the first line of scene.resolution, trimmed and parsed as an integer.
            // Non-numeric text throws FormatException, and an empty file makes ReadLine return
            // null. Both are caught by the caller's try block.
            using (var stream = rootContentManager.OpenStream("scene.resolution"))
            using (var reader = new StreamReader(stream))
                return Int32.Parse(reader.ReadLine().Trim());            
        }

        void RemoveIfExists(string path)     
        {
            try
            {
                // ResolveNamed throws when no directory is registered under that name; the catch
                // logs it and moves on.
                var dir = _componentContext.ResolveNamed<IDirectory>(path);
                if (dir.Exists)
                {
                    Log.Info(string.Format("Folder {0} has been removed", path));                    
                    RemoveAndRecreateDirectory(dir.Path);
                }
            }
            catch (Exception ex)
            {
                Log.Info("Error on removing " + path, ex);
            }
        }

        protected virtual void RemoveAndRecreateDirectory(string path)
        {            
        }
    }
}
