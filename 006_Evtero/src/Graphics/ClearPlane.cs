/*
 * Bit flags; All is 7, the union of Color 1, Depth 2 and Stencil 4.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum ClearPlane
    {
        None = 0,
        Color = 1 << 0,
        Depth = 1 << 1,
        Stencil = 1 << 2,
        All = Color | Depth | Stencil
    }
}
