/*
 * Output sink that puts each received texture into the skinned mesh node's renderer as its
 * texture.
 */
using Evtero.Graphics;
using Evtero.Scene.Outputs;

namespace Evtero.Scene.V3.Outputs
{
    public class SkinnedMeshOutput : IOutput<Texture2D>
    {
        private readonly SkinnedMeshRendererNode _node;

        public SkinnedMeshOutput(SkinnedMeshRendererNode node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.SkinnedMeshRenderer.Texture = data;
        }
    }
}
