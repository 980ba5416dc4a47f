/*
 * Declares the contracts the content classes depend on: providers that hand out counted content
 * nodes, builders that make a content manager for a storage path, and a registrar for runtime
 * content. It also declares the owner, resolver and version types used by the scene factories.
 */
using System;
using System.Collections.Generic;
using Evtero.Content;
using Evtero.Storage;
using ContentSystem.Scenes;
using ContentSystem.Resources;
using Evtero.Components;

namespace ContentSystem
{
	public interface IContentProvider : IDisposable
	{
		bool Contains(string key);

		/// <summary>
		/// Both providers here raise the node's usage count, and the caller releases it with
		/// Dispose.
		/// </summary>
		ContentNode Get(string key);

		IContentProvider CreateChild(string key);

		bool Unload(string key);
	}

	public interface IContentBuilder
	{
		/// <summary>
		/// ContentHierarchyBuilder treats a null result as a directory with no content of its own.
		/// </summary>
		IHierarchicContentManager Build(IFileStorage storage, string rootPath);

		IHierarchicContentManager BuildZip(IFileStorage storage, string rootPath, string zipPath);

		IHierarchicContentManager BuildBinary(IFileStorage storage, string rootPath, string bipPath);
	}

	public interface IDymanicContentRegistrar
	{
		void RegisterContent(string path, IHierarchicContentManager contentManager);

		void UnregisterContent(string path, bool withChildren);
	}
}

namespace ContentSystem.Scenes
{
    public interface IDisposableOwner
    {
        T AddOwnerhip<T>(T obj) where T : IDisposable;

        T RemoveOwnership<T>(T obj) where T : IDisposable;
    }

	public interface IUiControlSceneMetadataResolver
	{
		SceneMetadata Resolve(Type type, object tag = null);
	}

	public interface IUiControlResolver
	{
		T Resolve<T>(GameComponent sceneObject, IHierarchicContentManager contentManager);
	}

	public interface IMultiPathResolver
	{
		/// <summary>
		/// MultiPathSceneFactory tries the returned paths in order and keeps the first that loads.
		/// </summary>
		IEnumerable<string> Resolve(string path);
	}

	public enum SceneVersion
	{
		V2,

		V3
	}
}

namespace ContentSystem.Resources
{
	internal interface IResource<out T> : IDisposable
	{
		T Value { get; }

		ContentNode ContentNode { get; }
	}
}
