/*
 * Writes platform details as text to a supplied TextWriter.
 */
using System.IO;

namespace Core.Crashes
{
	public interface IPlatformInfoWriter
	{
		void Write(TextWriter w);
	}
}
