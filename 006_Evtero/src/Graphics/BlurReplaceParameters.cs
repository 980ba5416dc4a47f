/*
 * Color and alpha multiplier handed by ref to IBlurProgram.SetParameters.
 */
namespace Evtero.Graphics
{
    public struct BlurReplaceParameters
    {
        public ColorF Color;
        public float AlphaMultiplier;
    }
}
