/*
 * Takes the BlurReplaceParameters struct by ref, which avoids copying it, and a size.
 */
namespace Evtero.Graphics
{
    public interface IBlurProgram
    {
        void SetParameters(ref BlurReplaceParameters parameters);

        void SetSize(ref Vector2D blurSize);
    }
}
