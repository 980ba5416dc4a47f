/*
 * Immutable pair of a scene path and its format version, resolved per UI control type.
 */
namespace ContentSystem.Scenes
{
	public struct SceneMetadata
	{
		public readonly string Path;

		public readonly SceneVersion Version;

		public SceneMetadata(string path, SceneVersion version)
		{
			Path = path;
			Version = version;
		}
	}
}
