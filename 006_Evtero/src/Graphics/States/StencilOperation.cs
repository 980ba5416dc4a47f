/*
 * Stencil buffer operations with explicit values 0 to 5; Keep is 0 and therefore the default.
 */
namespace Evtero.Graphics.States
{
    public enum StencilOperation
    {
        Keep = 0,
        Zero = 1,
        Replace = 2,
        Increment = 3,
        Decrement = 4,
        Invert = 5,
    }
}
