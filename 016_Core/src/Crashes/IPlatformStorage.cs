/*
 * Named-file storage: existence checks, read and write streams, listing by pattern, and deletion.
 */
using System.IO;

namespace Core.Crashes
{
	public interface IPlatformStorage
	{
		bool Exists(string fileName);
		Stream OpenRead(string fileName);
		Stream OpenWrite(string fileName);
		string[] GetFileNames(string fileNamePattern = null);
		bool Delete(string fileName);
	}
}
