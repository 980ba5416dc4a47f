/*
 * Output sink that puts each received texture into the light map node's renderer.
 */
using Evtero.Graphics;
using Evtero.Scene.Outputs;

namespace Evtero.Scene.V3.Outputs
{
    public class LightMapOutput : IOutput<Texture2D>
    {
        private readonly LightMapRendererNode _node;

        public LightMapOutput(LightMapRendererNode node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.LightMapRenderer.Texture = data;
        }
    }
}
