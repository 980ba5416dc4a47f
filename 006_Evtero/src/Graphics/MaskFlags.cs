/*
 * Enable is 1 and Nearest is 2; both together make 3.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum MaskFlags
    {
        None = 0,
        Enable = 1 << 0, 
        Nearest = 1 << 1
    }
}
