/*
 * Lost is 0, so a default-initialized status reads Lost, not Normal.
 */
namespace Evtero.Graphics
{
    public enum GraphicsDeviceStatus
    {
        Lost,
        Normal,
    }
}
