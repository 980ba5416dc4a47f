/*
 * Output sink that puts each received texture into the texture renderer node's renderer as its
 * texture.
 */
using Evtero.Graphics;
using Evtero.Scene.Outputs;

namespace Evtero.Scene.V3.Outputs
{
    public class TextureRendererNodeOutput : IOutput<Texture2D>
    {
        private readonly TextureRendererNode _node;

        public TextureRendererNodeOutput(TextureRendererNode node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.TextureRenderer.Texture = data;
        }
    }
}
