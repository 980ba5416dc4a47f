/*
 * Takes the LightMapParameters struct by ref, so it is not copied.
 */
namespace Evtero.Graphics
{
    public interface ILightMapProgram
    {
        void SetParameters(ref LightMapParameters parameters);
    }
}
