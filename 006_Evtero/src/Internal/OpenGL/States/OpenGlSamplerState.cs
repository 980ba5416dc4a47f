/*
 * Converts a sampler description's min and mag filters and U and V address modes into OpenGL ES
 * 2.0 texture enums once at construction; the context hooks are empty since no GL object is
 * created.
 */
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL.States
{
    internal class OpenGlSamplerState : Graphics.States.SamplerState
    {
        internal TextureMinFilter MinFilter;
        internal TextureMagFilter MagFilter;
        internal TextureWrapMode AddressModeU;
        internal TextureWrapMode AddressModeV;

        public OpenGlSamplerState(Graphics.IGraphicsDevice device, Graphics.States.SamplerDescription description)
            : base(device, description)
        {
            MinFilter = OpenGlHelper.MinFilter2Gl(description.MinFilter);
            MagFilter = OpenGlHelper.MagFilter2Gl(description.MagFilter);
            // U and V are converted separately, so each axis can wrap differently.
            AddressModeU = OpenGlHelper.AddressMode2Gl(description.AddressModeU);
            AddressModeV = OpenGlHelper.AddressMode2Gl(description.AddressModeV);
        }

        protected override void OnContextLost() { }
        protected override void OnContextReady() { }
    }
}
