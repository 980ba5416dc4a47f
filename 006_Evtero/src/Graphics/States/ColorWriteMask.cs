using System;

namespace Evtero.Graphics.States
{
    /// <summary>
    /// Per-channel color write flags that combine bitwise: All is 15, and R | A is 9; None disables
    /// every channel.
    /// </summary>
    [Flags]
    public enum ColorWriteMask
    {
        None = 0,
        R    = 1 << 0,
        G    = 1 << 1,
        B    = 1 << 2,
        A    = 1 << 3,
        All  = R | G | B | A,
    }
}
