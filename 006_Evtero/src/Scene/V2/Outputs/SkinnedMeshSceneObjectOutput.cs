/*
 * Adapts a SkinnedMeshRendererSceneObject to IOutput<Texture2D>, so every texture pushed through
 * SetData becomes the texture of the node's SkinnedMeshRenderer.
 */
using Evtero.Graphics;
using Evtero.Scene;
using Evtero.Scene.Outputs;
using Evtero.Utils;


namespace Evtero.Scene.V2.Outputs
{
    public class SkinnedMeshSceneObjectOutput : IOutput<Texture2D>
    {
        public SkinnedMeshSceneObjectOutput(SkinnedMeshRendererSceneObject node)
        {
            _node = node;
        }

        public void SetData(Texture2D data)
        {
            _node.SkinnedMeshRenderer.Texture = data;
        }

        private readonly SkinnedMeshRendererSceneObject _node;
    }
}
