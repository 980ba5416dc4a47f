/*
 * Output sink that puts each received texture into the glow node's renderer.
 */
using Evtero.Graphics;
using Evtero.Scene.Outputs;

namespace Evtero.Scene.V3.Outputs
{
    public class GlowOutput : IOutput<Texture2D>
    {
        private readonly GlowNode _node;

        public GlowOutput(GlowNode node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.Renderer.Texture = data;
        }
    }
}
