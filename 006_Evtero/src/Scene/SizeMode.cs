/*
 * AutoSize and Fixed are aliases of Fit, so there are only two distinct values: Keep (0) and Fit
 * (1).
 */
namespace Evtero.Scene
{
    public enum SizeMode
    {
        Keep,
        Fit,
        AutoSize = Fit,
        Fixed = Fit
    }
}
