/*
 * Explicit values fix Set at 0, Cur at 1 and End at 2, whatever the declaration order.
 */
namespace Evtero.Audio.Ogg
{
    public enum NativeSeekMode
    {
        Cur = 1,
        End = 2,
        Set = 0
    }
}
