/*
 * Flags: QuadInstancing is bit 0 (value 1) and User is bit 1 (value 2).
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum CommonDefines : ulong
    {
        None = 0UL,
        QuadInstancing = 1UL << 0,
        User = 1UL << 1,
    }
}
