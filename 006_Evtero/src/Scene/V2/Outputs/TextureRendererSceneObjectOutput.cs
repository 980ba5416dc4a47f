/*
 * Output adapter that takes a texture and assigns it to the texture renderer of the scene object
 * given at construction.
 */
using Evtero.Scene.Outputs;
using Evtero.Graphics;

namespace Evtero.Scene.V2.Outputs
{
    public class TextureRendererSceneObjectOutput : IOutput<Texture2D>
    {
        private readonly TextureRendererSceneObject _sceneObject;

        public TextureRendererSceneObjectOutput(TextureRendererSceneObject sceneObject)
        {
            _sceneObject = sceneObject;
        }

        public void SetData(Texture2D data)
        {
            _sceneObject.TextureRenderer.Texture = data;
        }
    }
}
