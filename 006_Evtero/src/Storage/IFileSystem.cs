using System;

namespace Evtero.Storage
{
	public interface IFileSystem : IDisposable
	{
		/// <summary>
		/// Returns the path of a special folder, for example the asset folder.
		/// </summary>
		string GetFolderPath(SpecialFolder folder); // путь, означающий специальную папку. Например, папка с асетами
		/// <summary>
		/// A storage that joins every storage inside the game files (assets) folder.
		/// </summary>
		IFileStorage AssetStorage { get; } // хранилище, объединяющее все хранилища внутри папки с игровыми файлами (assets)
		/// <summary>
		/// Creates a separate storage that works on the given directory.
		/// </summary>
		IFileStorage CreateAssetStorage(string path); // создать отдельное хранилище, которое работает с указанным каталогом
	}
}
