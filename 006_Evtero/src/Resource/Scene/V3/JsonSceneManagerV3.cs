/*
 * Describes a node by its NodeTypeResource plus property indices and values; ContainerResource
 * adds an UnsafeIntArray of children.
 */
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
    public class NodeResource
    {
        public NodeTypeResource NodeType;
        public UnsafeIntArray PropertiesIndices;

        public object[] PropertiesValue;
    }

    public class ContainerResource : NodeResource
    {
        public UnsafeIntArray Children;
    }
}
