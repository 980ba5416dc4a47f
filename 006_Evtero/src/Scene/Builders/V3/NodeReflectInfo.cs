/*
 * Holds the property and method holder arrays describing a node's reflected members.
 */
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
    public struct NodeReflectInfo
    {
        public IPropertyHolder[] PropertyHolder;
        public IMethodHolder[] MethodHolder;
    }
}
