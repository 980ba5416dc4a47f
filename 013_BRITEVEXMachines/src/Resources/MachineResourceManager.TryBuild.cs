using System;
using System.Linq;

namespace BRITEVEX.Machines.Resources
{
	public partial class MachineResourceManager
	{
		/// <summary>
		/// Loads the resource through the deepest content manager whose key prefixes the path and
		/// caches it by type and path; false when it cannot be loaded.
		/// </summary>
		private bool TryBuild(Type type, string path)
		{
			var key = new ResourceKey(type, path);
			if (_loadedObjects.ContainsKey(key))
				return true;

			try
			{
				var contentManager = GetContentManagersByPath(path).FirstOrDefault() ?? _rootContentManager;
				var value = contentManager.Load(type, path);
				if (value == null)
					return false;
				_loadedObjects[key] = value;
				return true;
			}
			catch (Exception e)
			{
				Log.Warn("Machine resource '{0}' of {1} could not be built. Game: {2}", path, type.Name, GameId, e);
				return false;
			}
		}
	}
}
