/*
 * Implements IContentProvider over a single ContentHierarchy, looking nodes up by key. Get raises
 * the node's usage count, so the caller must Dispose the node. Unload asks the node's manager to
 * unload without touching usage counts.
 */
using Evtero.Content;
using XLog;

namespace ContentSystem
{
	public class ContentProvider : IContentProvider
	{
		private readonly ContentHierarchy _hierarchy;

		public ContentProvider(ContentHierarchy hierarchy)
		{
			_hierarchy = hierarchy;
		}

		public void Dispose()
		{
			_hierarchy.Dispose();
		}

		public bool Contains(string key)
		{
			return _hierarchy.Contains(key);
		}

		public ContentNode Get(string key)
		{
			return GetInternal(key, true).Use();
		}

		public IContentProvider CreateChild(string key)
		{
			// The child hierarchy takes a usage on the node but does not own it, so disposing the
			// child releases that usage and leaves the manager and parent link in place.
			return new ContentProvider(new ContentHierarchy(GetInternal(key, true), null, true));
		}

		public bool Unload(string key)
		{
			var cm = GetInternal(key, false);
			if (cm != null)
			{
				cm.ContentManager.UnLoad();
				return true;
			}
			Log.Warn("Failed to unload content manager[" + key + "], because it doesn't exist");
			return false;
		}

		internal ContentNode GetInternal(string key, bool throwIfMissing)
		{
			return _hierarchy.Get(key, throwIfMissing);
		}

		private static readonly Logger Log = LogManager.Default.GetLogger(typeof(ContentProvider).Name);
	}
}
