/*
 * Sets blend equations through the ES 2.0 binding; when the color mode equals GlMinExt or
 * GlMaxExt, one combined equation is set and alphaMode is ignored.
 */
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL.Extensions
{
    internal class GlExtBlendEquation: IGlBlendEquation
    {
        private const int GlMinExt = 0x8007;
        private const int GlMaxExt = 0x8008;

        public void BlendEquation(int colorMode, int alphaMode)
        {
            if (colorMode == GlMinExt ||
                colorMode == GlMaxExt)
            {
                GL.BlendEquation((BlendEquationMode)colorMode);
                return;
            }
            GL.BlendEquationSeparate((BlendEquationMode)colorMode, (BlendEquationMode)alphaMode);
        }
    }
}
