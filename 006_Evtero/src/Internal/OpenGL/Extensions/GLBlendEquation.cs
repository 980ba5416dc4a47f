/*
 * Sets separate color and alpha blend equations through the OpenGL ES 3.0 binding.
 */
using OpenTK.Graphics.ES30;

namespace Evtero.Internal.OpenGL.Extensions
{
    internal class GlBlendEquation : IGlBlendEquation
    {
        public void BlendEquation(int colorMode, int alphaMode)
        {
            GL.BlendEquationSeparate((BlendEquationMode) colorMode, (BlendEquationMode)alphaMode);
        }
    }
}
