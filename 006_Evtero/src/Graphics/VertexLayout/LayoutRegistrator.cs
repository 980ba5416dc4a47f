/*
 * Keeps a shared type-to-id registry for layout classes. It also defines a registrator that lists
 * the layouts for plain and instanced drawing, with a static default instance built when the type
 * is initialized.
 */
using System.Collections.Generic;

namespace Evtero.Graphics.VertexLayout
{
    public static class LayoutIntTypes
    {
        public static readonly Utils.Type2Int Type2Int = new Utils.Type2Int();
    }

    public class LayoutRegistrator
    {
        readonly List<LayoutDescription> _descriptions;
        readonly List<LayoutDescription> _instancedDescriptions;

        public LayoutRegistrator()
        {
            _descriptions = new List<LayoutDescription>(2);
            _instancedDescriptions = new List<LayoutDescription>(1);

            // Reading each Description runs that layout class's static initializer, which
            // registers its type id.
            Register(LayoutPosition2DColorTexture.Description);
            Register(LayoutPosition2DColorFTexture.Description);
            RegisterInstanced(LayoutPosition2DTransformColorTexture.Description);
        }

        public int Count
        {
            // Taken from the shared Type2Int rather than from the two lists, so it reflects every
            // layout class registered so far.
            get { return LayoutIntTypes.Type2Int.LastFreeId; }
        }

        protected void Register(LayoutDescription description)
        {
            _descriptions.Add(description);
        }

        protected void RegisterInstanced(LayoutDescription description)
        {
            _instancedDescriptions.Add(description);
        }

        public IReadOnlyList<LayoutDescription> Descriptions{ get { return _descriptions; } }
        public IReadOnlyList<LayoutDescription> InstancedDescriptions{ get { return _instancedDescriptions; } }

        public static LayoutRegistrator DefaultVertexDescriptionsRegistrator = new LayoutRegistrator();
    }
}
