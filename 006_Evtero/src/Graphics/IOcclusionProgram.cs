/*
 * Takes the OcclusionParameters struct by ref, so it is not copied.
 */
namespace Evtero.Graphics
{
    public interface IOcclusionProgram
    {
        void SetParameters(ref OcclusionParameters parameters);
    }
}
