/*
 * Builds a tree of content nodes by walking a file storage recursively and asking the content
 * builder for a manager for each directory. A directory without a manager gets no node of its own,
 * and its subdirectories attach to the nearest ancestor node. At the top, a placeholder node with
 * an empty key, tagged with the storage root, adopts them.
 */
using Evtero.Content;
using Evtero.Storage;

namespace ContentSystem
{
	public class ContentHierarchyBuilder
	{
		private readonly IContentBuilder _contentBuilder;

		public ContentHierarchyBuilder(IContentBuilder contentBuilder)
		{
			_contentBuilder = contentBuilder;
		}

		public ContentNode Build(IFileStorage storage)
		{
			return BuildContentNode(null, storage, storage.RootDirectory);
		}

		private ContentNode BuildContentNode(ContentNode parentContentNode, IFileStorage storage, string rootPath)
		{
			var contentManager = _contentBuilder.Build(storage, rootPath);
			ContentNode contentNode;
			if (contentManager != null)
			{
				contentNode = new ContentNode(PathUtils.NormalizeSlashes(PathUtils.GetSubPath(storage.RootDirectory, rootPath)), contentManager)
				{
					Parent = parentContentNode
				};
			}
			else
			{
				var parent = parentContentNode;
				if (parentContentNode == null)
				{
					// Adopt orphans if exist
					parent = new ContentNode(string.Empty, new ContentManagerNode {Tag = storage.RootDirectory});
				}
				contentNode = parent;
			}
			BuildChildren(storage, rootPath, contentNode);

			return contentNode;
		}

		private void BuildChildren(IFileStorage storage, string rootPath, ContentNode parentContentNode)
		{
			foreach (var e in storage.GetEntries())
			{
				if (e.Type == StorageEntry.EntryType.Directory)
				{
					// Cuts the entry path by the length of this storage's root to get the folder
					// relative to it for CreateSubStorage.
					var folder = PathUtils.GetSubPath(e.Path, storage.RootDirectory);
					using (var subStorage = storage.CreateSubStorage(folder))
					{
						// rootPath stays the top root throughout the recursion, so keys are
						// relative to it. The result is ignored because the Parent setter has
						// already linked the node, and the sub-storage is disposed once its
						// subtree is built.
						BuildContentNode(parentContentNode, subStorage, rootPath);
					}
				}
			}
		}
	}
}
