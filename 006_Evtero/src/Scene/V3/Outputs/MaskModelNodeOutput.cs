/*
 * Output sink that puts each received texture into the mask model node as its mask texture.
 */
using Evtero.Graphics;
using Evtero.Scene.Outputs;

namespace Evtero.Scene.V3.Outputs
{
    public class MaskModelNodeOutput : IOutput<Texture2D>
    {
        private readonly MaskModelNode _node;

        public MaskModelNodeOutput(MaskModelNode node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.MaskModel.MaskTexture = data;
        }
    }
}
