/*
 * Takes the LightParameters struct by ref, so it is not copied.
 */
namespace Evtero.Graphics
{
    public interface ILightProgram
    {
        void SetParameters(ref LightParameters parameters);
    }
}
