/*
 * Adapts a MaskModelSceneObject to IOutput<Texture2D>: each SetData call stores the incoming
 * texture as the mask texture on the object's MaskModel, replacing the previous mask.
 */
using Evtero.Graphics;
using Evtero.Scene;
using Evtero.Scene.Outputs;
using Evtero.Utils;


namespace Evtero.Scene.V2.Outputs
{
    public class MaskModelSceneObjectOutput : IOutput<Texture2D>
    {
        public MaskModelSceneObjectOutput(MaskModelSceneObject sceneObject)
        {
            _sceneObject = sceneObject;
        }

        public void SetData(Texture2D data)
        {
            _sceneObject.MaskModel.MaskTexture= data;
        }

        private readonly MaskModelSceneObject _sceneObject;
    }
}
