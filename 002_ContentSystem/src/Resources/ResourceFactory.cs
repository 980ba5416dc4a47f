/*
 * Loads content by path: the folder part picks a content node through the provider, which raises
 * its usage, and the file name is loaded from that node's manager. Load and OpenStream drop the
 * usage at once with Free, so nothing unloads then. The owner overloads instead wrap the value in
 * a Resource that keeps the usage until the owner disposes it.
 */
using System.IO;
using ContentSystem.Scenes;
using Evtero.Components;
using Evtero.Scene.V2;
using XLog;

namespace ContentSystem.Resources
{
	public class ResourceFactory
	{
		protected readonly IContentProvider ContentProvider;

		public ResourceFactory(IContentProvider contentProvider)
		{
			ContentProvider = contentProvider;
		}

		public T Load<T>(string path)
		{
			var contentNode = GetContentNode(path);
			var ret = contentNode.ContentManager.Load(typeof(T), Path.GetFileName(path));
			contentNode.Free();
			return (T) ret;
		}

		public T Load<T>(string path, IDisposableOwner owner)
		{
			var resource = LoadResource<T>(path);
			if (resource != null)
			{
				owner.AddOwnerhip(resource);
				return resource.Value;
			}
			return default(T);
		}

		public T Load<T>(string path, SceneObject owner)
		{
			var resource = LoadResource<T>(path);
			if (resource != null)
			{
				owner.AddOwnerhip(resource);
				return resource.Value;
			}
			return default(T);
		}

		public Stream OpenStream(string path)
		{
			var contentNode = GetContentNode(path);
			var ret = contentNode.ContentManager.OpenStream(Path.GetFileName(path));
			contentNode.Free();
			return ret;
		}

		/// <summary>
		/// A null load frees the usage and returns null; otherwise the returned Resource holds the
		/// usage.
		/// </summary>
		internal Resource<T> LoadResource<T>(string path)
		{
			var contentNode = GetContentNode(path);
			var content = contentNode.ContentManager.Load(typeof(T), Path.GetFileName(path));
			if (content == null)
			{
				contentNode.Free();
				return null;
			}
			return new Resource<T>((T)content, contentNode);
		}

		protected virtual ContentNode GetContentNode(string path)
		{
			return ContentProvider.Get(PathUtils.GetFolderPath(path));
		}
	}
}
