/*
 * Reads and writes objects of a given type to and from streams.
 */
using System.IO;

namespace Core.Settings
{
	public interface IObjectSerializer
	{
		T Read<T>(Stream stream);
		void Write<T>(Stream stream, T value);
	}
}
