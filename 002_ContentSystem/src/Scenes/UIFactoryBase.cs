/*
 * Creates UI controls backed by scenes. A metadata resolver maps the control type and optional tag
 * to a scene path and version. The scene factory then loads the scene in the matching format, and
 * the control resolver builds the control from the scene and its content manager. The control
 * takes ownership of the scene's Resource, so the content node stays in use until the control
 * releases it.
 */
using System;
using ContentSystem.Resources;
using Evtero.Components;

namespace ContentSystem.Scenes
{
	public class UIFactoryBase
	{
		private readonly SceneFactory _sceneFactory;

		private readonly IUiControlResolver _uiControlResolver;

		private readonly IUiControlSceneMetadataResolver _uiControlSceneMetadataResolver;

		public UIFactoryBase(SceneFactory sceneFactory, IUiControlResolver uiControlResolver, IUiControlSceneMetadataResolver uiControlSceneMetadataResolver)
		{
			_sceneFactory = sceneFactory;
			_uiControlResolver = uiControlResolver;
			_uiControlSceneMetadataResolver = uiControlSceneMetadataResolver;
		}

		/// <summary>
		/// Only ContentException becomes false; other exceptions propagate.
		/// </summary>
		public bool TryCreateAndInitialize<T>(out T obj, object tag = null) where T : IDisposableOwner
		{
			try
			{
				obj = CreateAndInitialize<T>(tag);
				return true;
			}
			catch (ContentException)
			{
				obj = default(T);
				return false;
			}
		}

		public T CreateAndInitialize<T>() where T : IDisposableOwner
		{
			return CreateAndInitialize<T>(null);
		}

		public T CreateAndInitialize<T>(object tag) where T : IDisposableOwner
		{
			return Create<T>(true, tag);
		}

		public virtual T Create<T>(bool initialize = false, object tag = null) where T : IDisposableOwner
		{
			// The tag-free overloads pass a null tag to the resolver.
			var md = _uiControlSceneMetadataResolver.Resolve(typeof(T), tag);

			return Create<T>(md.Path, md.Version, initialize);
		}

		public T CreateAndInitialize<T>(string path, SceneVersion version = SceneVersion.V2) where T : IDisposableOwner
		{
			return Create<T>(path, version, true);
		}

		public T Create<T>(string path, SceneVersion version, bool initialize = false) where T : IDisposableOwner
		{
			IResource<GameComponent> scene;
			switch (version)
			{
				case SceneVersion.V2:
					scene = _sceneFactory.CreateResource<Evtero.Scene.V2.SceneObject>(path, initialize);
					break;
				case SceneVersion.V3:
					scene = _sceneFactory.CreateResource<Evtero.Scene.V3.AbstractNode>(path, initialize);
					break;
				default:
					// Only V2 and V3 are handled; any other value throws NotSupportedException,
					// which TryCreateAndInitialize does not catch.
					throw new NotSupportedException(version.ToString());
			}
			if (scene != null)
			{
				var ret = _uiControlResolver.Resolve<T>(scene.Value, scene.ContentNode.ContentManager);

				ret.AddOwnerhip(scene);

				return ret;
			}
			return default(T);
		}
	}
}
