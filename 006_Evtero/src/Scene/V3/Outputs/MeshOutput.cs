/*
 * Output sink that puts each received texture into the mesh node's renderer as its texture.
 */
using Evtero.Graphics;
using Evtero.Scene.Outputs;

namespace Evtero.Scene.V3.Outputs
{
    public class MeshOutput : IOutput<Texture2D>
    {
        private readonly MeshRendererNode _node;

        public MeshOutput(MeshRendererNode node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.MeshRenderer.Texture = data;
        }
    }
}
