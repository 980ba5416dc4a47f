/*
 * Pairs a loaded value with its content node; disposing releases the node's usage, possibly
 * unloading it.
 */
namespace ContentSystem.Resources
{
	internal class Resource<T> : IResource<T>
	{
		public T Value { get; }

		public ContentNode ContentNode { get; }

		public Resource(T value, ContentNode contentNode)
		{
			ContentNode = contentNode;
			Value = value;
		}

		public void Dispose()
		{
			ContentNode.Dispose();
		}
	}
}
