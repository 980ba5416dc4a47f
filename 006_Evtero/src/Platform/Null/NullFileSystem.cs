using System.IO;
using Evtero.Storage;

namespace Evtero.Platform.Null
{
	/// <summary>
	/// File system over a folder: the assets are read from its assets subfolder.
	/// </summary>
	public class NullFileSystem : IFileSystem
	{
		private const string AssetsDirectory = "assets";

		private readonly string _root;
		private readonly IFileStorage _assetStorage;

		public NullFileSystem (string root)
		{
			_root = root;
			_assetStorage = new FileStorage (Path.Combine (root, AssetsDirectory));
		}

		public string GetFolderPath (SpecialFolder folder)
		{
			return folder == SpecialFolder.Asset ? AssetsDirectory : "";
		}

		public IFileStorage AssetStorage {
			get { return _assetStorage; }
		}

		public IFileStorage CreateAssetStorage (string path)
		{
			return new FileStorage (Path.Combine (_root, AssetsDirectory, path));
		}

		public void Dispose ()
		{
			_assetStorage.Dispose ();
		}
	}
}
