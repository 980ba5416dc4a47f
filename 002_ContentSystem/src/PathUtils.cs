/*
 * String helpers for content keys: cut a parent prefix by length, take the folder part, and turn
 * backslashes into forward slashes.
 */
using System.IO;

namespace ContentSystem
{
	public static class PathUtils
	{
		public static string GetSubPath(string childPath, string parentPath)
		{
			return childPath.Substring(parentPath.Length).Trim('\\', '/');
		}

		public static string GetFolderPath(string resourcePath)
		{
			return NormalizeSlashes(Path.GetDirectoryName(resourcePath));
		}

		public static string NormalizeSlashes(string resourcePath)
		{
			return resourcePath.Replace('\\', '/');
		}
	}
}
