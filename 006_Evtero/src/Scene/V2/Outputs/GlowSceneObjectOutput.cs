/*
 * Adapts a Glow2SceneObject to IOutput<Texture2D>: each SetData call makes the incoming texture
 * the object's renderer texture, replacing the previous one.
 */
using Evtero.Graphics;
using Evtero.Scene;
using Evtero.Scene.Outputs;
using Evtero.Utils;


namespace Evtero.Scene.V2.Outputs
{
    public class GlowSceneObjectOutput : IOutput<Texture2D>
    {
        public GlowSceneObjectOutput(Glow2SceneObject obj)
        {
            _obj = obj;
        }

        public void SetData(Texture2D data)
        {
            _obj.Renderer.Texture = data;
        }

        private readonly Glow2SceneObject _obj;
    }
}
