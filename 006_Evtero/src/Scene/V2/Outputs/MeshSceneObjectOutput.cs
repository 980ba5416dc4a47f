/*
 * Adapts a MeshRendererSceneObject to IOutput<Texture2D>, so every texture pushed through SetData
 * becomes the texture of the node's MeshRenderer.
 */
using Evtero.Graphics;
using Evtero.Scene;
using Evtero.Scene.Outputs;
using Evtero.Utils;


namespace Evtero.Scene.V2.Outputs
{
    public class MeshSceneObjectOutput : IOutput<Texture2D>
    {
        public MeshSceneObjectOutput(MeshRendererSceneObject node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.MeshRenderer.Texture = data;
        }

        private readonly MeshRendererSceneObject _node;
    }
}
