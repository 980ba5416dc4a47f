/*
 * SceneFactory variant that tries each path the resolver gives, in order, and returns the first
 * scene that loads.
 */
using ContentSystem.Resources;
using Evtero.Components;

namespace ContentSystem.Scenes
{
	public class MultiPathSceneFactory : SceneFactory
	{
		private readonly IMultiPathResolver _multiPathResolver;

		public MultiPathSceneFactory(ResourceFactory resourceFactory, IMultiPathResolver multiPathResolver)
			: base(resourceFactory)
		{
			_multiPathResolver = multiPathResolver;
		}

		/// <summary>
		/// Each attempt is told not to throw, and throwIfNull applies only after all paths fail,
		/// including when none were resolved.
		/// </summary>
		internal override Resource<T> CreateResource<T>(string path, bool initialize, bool throwIfNull = true)
		{
			foreach (var p in _multiPathResolver.Resolve(path))
			{
				var res = base.CreateResource<T>(p, initialize, false);
				if (res != null)
					return res;
			}
			if (throwIfNull)
				throw new ContentException($"Could not load scene '{path}'");

			return null;
		}
	}
}
