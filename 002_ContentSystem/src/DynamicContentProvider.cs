/*
 * Layers runtime-registered nodes over a ContentProvider: lookups try the underlying provider
 * first, then a locked map of registered nodes. Registering creates a node under the nearest
 * ancestor that exists in the underlying provider. Unregistering removes the node's key from the
 * map, or the keys of its whole subtree, then detaches the node and disposes its manager. Dispose
 * only disposes the underlying provider.
 */
using System.Collections.Generic;
using Evtero.Content;
using XLog;

namespace ContentSystem
{
	public class DynamicContentProvider : IContentProvider, IDymanicContentRegistrar
	{
		private readonly ContentProvider _contentProvider;

		private readonly Dictionary<string, ContentNode> _mapExt;

		public DynamicContentProvider (ContentProvider contentProvider)
		{
			_contentProvider = contentProvider;
			_mapExt = new Dictionary<string, ContentNode>();
		}

		public bool Contains(string path)
		{
			if (_contentProvider.Contains(path))
				return true;

			lock (_mapExt)
				return _mapExt.ContainsKey(path);
		}

		public ContentNode Get(string key)
		{
			return GetNode(key).Use();
		}

		public IContentProvider CreateChild(string key)
		{
			return new ContentProvider(new ContentHierarchy(GetNode(key), null, true));
		}

		public bool Unload(string key)
		{
			// When the key is missing there, the underlying provider logs its own warning before
			// the registered map is tried.
			if (_contentProvider.Unload(key))
				return true;

			var cm = GetInternal(key, false);
			if (cm != null)
			{
				cm.ContentManager.UnLoad();
				return true;
			}
			Log.Warn("Failed to unload content manager[" + key + "], because it doesn't exist");
			return false;
		}

		public void RegisterContent(string path, IHierarchicContentManager contentManager)
		{
			if (_contentProvider.Contains(path))
				throw new ContentException($"ContentNode[{path}] already exists in underlying content provider");

			// Contains also checks the underlying provider, so reaching this throw means the path
			// is already registered here.
			if (Contains(path))
				throw new ContentException($"ContentNode[{path}] already exists");

			var parent = FindParent(path);
			// Needed when no parent is found: a null Parent in the initializer hits the setter's
			// no-change return and would leave the manager's parent as it was passed in.
			contentManager.Parent = parent != null ? parent.ContentManager : null;
			var contentNode = new ContentNode(path, contentManager) { Parent = parent };
			lock (_mapExt)
			{
				_mapExt[path] = contentNode;
			}
		}

		public void UnregisterContent(string path, bool withChildren)
		{
			if (_contentProvider.Contains(path))
				throw new ContentException($"ContentNode[{path}] from underlying content provider could not be unregistered");

			lock (_mapExt)
			{
				// Throws if the path is not registered. Only this node's own usage count is
				// checked.
				var contentNode = GetInternal(path, true);
				if (contentNode.IsUsed)
					throw new ContentException($"Trying to unregister ContentNode[{path}] while it is still being used");

				if (withChildren)
				{
					foreach (var node in contentNode.Traverse())
					{
						_mapExt.Remove(node.Key);
					}
				}
				else
				{
					_mapExt.Remove(path);

					var parent = contentNode.Parent;
					foreach (var child in contentNode.Children)
					{
						child.Parent = parent;
					}
				}
				contentNode.Parent = null;
				// Reset explicitly because the Parent setter skips this when the node had no
				// parent.
				contentNode.ContentManager.Parent = null;
				contentNode.ContentManager.Dispose();
			}
		}

		public void Dispose()
		{
			_contentProvider.Dispose();
		}

		/// <summary>
		/// Drops one segment per round and searches only the underlying provider: "ui/menu/item"
		/// tries "ui/menu", then "ui", then the empty key, and returns null if none exists.
		/// </summary>
		private ContentNode FindParent(string path)
		{
			ContentNode parent;
			var currentPath = path;
			do
			{
				var separatorIndex = currentPath.LastIndexOf('/');
				currentPath = separatorIndex == -1 ? string.Empty : currentPath.Substring(0, separatorIndex);
				parent = _contentProvider.GetInternal(currentPath, false);
			}
			while (parent == null && currentPath != string.Empty);

			return parent;
		}

		/// <summary>
		/// Underlying nodes take precedence, and a key found in neither source throws. Unlike Get,
		/// the usage count is not raised.
		/// </summary>
		private ContentNode GetNode(string key)
		{
			ContentNode contentNode = _contentProvider.GetInternal(key, false);
			if (contentNode == null)
				contentNode = GetInternal(key, true);
			return contentNode;
		}

		private ContentNode GetInternal(string key, bool throwIfMissing)
		{
			ContentNode contentNode;
			lock (_mapExt)
			{
				if (!_mapExt.TryGetValue(key, out contentNode) && throwIfMissing)
					throw new ContentException($"Couldn't find ContentNode[{key}]");
			}
			return contentNode;
		}

		private static readonly Logger Log = LogManager.Default.GetLogger(typeof(DynamicContentProvider).Name);
	}
}
