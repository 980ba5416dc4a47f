/*
 * Loads a scene component through ResourceFactory, optionally initializes it, and hands the scene
 * the Resource that holds its content node's usage. A scene that fails to load raises
 * ContentException, which TryCreateAndInitialize turns into false.
 */
using ContentSystem.Resources;
using Evtero.Components;
using Evtero.Scene.V2;

namespace ContentSystem.Scenes
{
	public class SceneFactory
	{
		private readonly ResourceFactory _resourceFactory;

		public SceneFactory(ResourceFactory resourceFactory)
		{
			_resourceFactory = resourceFactory;
		}

		public bool TryCreateAndInitialize<T>(string path, out T obj) where T : GameComponent
		{
			try
			{
				obj = Create<T>(path, true);
				return true;
			}
			catch (ContentException)
			{
				obj = default(T);
				return false;
			}
		}

		public T CreateAndInitialize<T>(string path) where T : GameComponent
		{
			return Create<T>(path, true);
		}

		public T Create<T>(string path, bool initialize) where T : GameComponent
		{
			var scene = CreateResource<T>(path, initialize);
			if (scene != null)
			{
				// The scene itself takes the Resource, so the node keeps its usage until that
				// Resource is disposed.
				scene.Value.AddOwnerhip(scene);
				return scene.Value;
			}
			return default(T);
		}

		internal virtual Resource<T> CreateResource<T>(string path, bool initialize, bool throwIfNull = true) where T : GameComponent
		{
			var scene = _resourceFactory.LoadResource<T>(path);
			if (scene != null)
			{
				if (initialize)
					scene.Value.Initialize();
				return scene;
			}
			if (throwIfNull)
				throw new ContentException($"Could not load scene '{path}'");

			return null;
		}
	}
}
