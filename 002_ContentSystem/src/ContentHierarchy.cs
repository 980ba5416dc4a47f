/*
 * Indexes every node under a root by key and holds one usage on the root for its own lifetime.
 * Dispose releases that usage, which may unload the content; when the hierarchy owns the root, it
 * first detaches the root and disposes its content manager, then runs the optional callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ContentSystem
{
	public class ContentHierarchy : IDisposable
	{
		private readonly Action _onDispose;
		private readonly bool _externallyOwned;

		private readonly ContentNode _root;
		private readonly Dictionary<string, ContentNode> _map;

		public ContentHierarchy(ContentNode root, Action onDispose, bool externallyOwned = false)
		{
			_onDispose = onDispose;
			_externallyOwned = externallyOwned;
			// The map is filled once here, so nodes attached later are not found, and duplicate
			// keys make ToDictionary throw.
			_map = root.Traverse().ToDictionary(n => n.Key);
			_root = root.Use();
		}

		public bool Contains(string key)
		{
			var contentNode = Get(key, false);
			return contentNode != null;
		}

		public ContentNode Get(string key, bool throwIfMissing)
		{
			ContentNode contentNode;
			if (!_map.TryGetValue(key, out contentNode) && throwIfMissing)
				throw new ContentException($"Couldn't find ContentNode[{key}]");

			return contentNode;
		}

		public void Dispose()
		{
			if (!_externallyOwned)
			{
				_root.Parent = null;
				_root.ContentManager.Dispose();
			}
			_root.Dispose();

			if (_onDispose != null)
				_onDispose();
		}
	}
}
