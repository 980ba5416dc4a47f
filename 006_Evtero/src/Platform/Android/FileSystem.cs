/*
 * Exposes the application's own package file as zip-backed asset storage rooted at its assets
 * directory. The package path comes from SourceDir in the package manager's data. The constructor
 * opens one shared asset storage, which Dispose releases, and CreateAssetStorage opens a separate
 * archive for a subdirectory of assets.
 */
using System.IO;
using Android.App;
using Android.Content.PM;
using Evtero.Storage;
using Evtero.Utils;

namespace Evtero.Platform.Android
{
	class FileSystem : IFileSystem
	{
		private const string AssetsDirectory = "assets";
		
		private readonly string _appFileName;
		private readonly string _appDirName;
		
		private readonly IFileStorage _assetStorage;

		public FileSystem(Activity activity)
		{
			PackageManager pm = activity.BaseContext.PackageManager;
			PackageInfo ai = pm.GetPackageInfo(activity.BaseContext.PackageName, PackageInfoFlags.Configurations);
			_appDirName = Path.GetDirectoryName(ai.ApplicationInfo.SourceDir);
			_appFileName = Path.GetFileName(ai.ApplicationInfo.SourceDir);
			// The directory storage is needed only to open the archive and is disposed right
			// after.
			using (var fs = new FileStorage(_appDirName))
			{
				_assetStorage = new ZipStorage(fs.CreateZipArchive(_appFileName, false), AssetsDirectory);
			}
		}

		public string GetFolderPath(SpecialFolder folder)
		{
			switch (folder)
			{
				case SpecialFolder.Asset:
					return AssetsDirectory;
				case SpecialFolder.Fonts:
					return "/system/fonts";
				default:
					// Folders other than assets and fonts have no path here, so they get an empty
					// string.
					return "";
			}
		}

		public IFileStorage AssetStorage
		{
			get { return _assetStorage; }
		}

		public IFileStorage CreateAssetStorage(string path)
		{
			using (var fs = new FileStorage(_appDirName))
			{
				// Each call opens a new archive, and the returned storage is not tracked here, so
				// the caller must dispose it.
				return new ZipStorage(fs.CreateZipArchive(_appFileName, false), Path.Combine(AssetsDirectory, path));
			}
		}

		public void Dispose()
		{
			_assetStorage.Dispose();
		}
	}
}
