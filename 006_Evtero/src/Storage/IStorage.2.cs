/*
 * Disposable named-stream storage. It opens or tests a stream by name, splits and combines paths,
 * and lists its entries.
 */
using System;
using System.IO;

namespace Evtero.Storage
{
	public interface IStorage : IDisposable
	{
		Stream OpenStream(string name);
		bool StreamExists(string name);
		string GetDirectoryName(string path);
		string GetFileName(string path);
		string CombinePath(string path1, string path2);
		StorageEntry[] GetEntries();
	}
}
