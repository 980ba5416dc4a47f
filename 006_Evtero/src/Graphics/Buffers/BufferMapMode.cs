/*
 * Buffer mapping modes numbered from 1, so default(BufferMapMode), which is 0, matches no named
 * member.
 */
namespace Evtero.Graphics.Buffers
{
    public enum BufferMapMode
    {
        Read               = 1,
        Write              = 2,
        ReadWrite          = 3,
        WriteDiscard       = 4,
        WriteNoOverwrite   = 5
    }
}
