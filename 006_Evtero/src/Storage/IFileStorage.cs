/*
 * Disposable storage with a settable root directory that can create storages for subdirectories.
 */
using System;

namespace Evtero.Storage
{
	public interface IFileStorage : IStorage, IDisposable
	{
		string RootDirectory { get; set; }
		IFileStorage CreateSubStorage(string directory);
	}
}
