/*
 * A concrete content manager whose path helpers and resource streams all come from an IStorage, by
 * default the platform file system's asset storage. It adds a reference to the storage when
 * constructed and releases it on disposal. The release happens before the base class unloads the
 * cached content.
 */
using System.IO;
using Evtero.Media;
using Evtero.Storage;
using Evtero.Utils;

namespace Evtero.Content
{
	public class ContentManager : AbstractContentManager
	{
		public readonly IStorage Storage;

		public ContentManager(Game game, IStorage storage) : base(game)
		{
			Storage = storage;
			Storage.AddReference();
		}

		public ContentManager(Game game) : this(game, game.Platform.FileSystem.AssetStorage)
		{
		}

		public override string GetDirectoryName(string path)
		{
			return Storage.GetDirectoryName(path);
		}

		public override string GetFileName(string path)
		{
			return Storage.GetFileName(path);
		}

		public override string CombinePath(string path1, string path2)
		{
			return Storage.CombinePath(path1, path2);
		}

		protected override Stream OpenResourceStream(string name)
		{
			return Storage.OpenStream(name);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Storage.Release();
			base.Dispose(disposing);
		}
	}
}
