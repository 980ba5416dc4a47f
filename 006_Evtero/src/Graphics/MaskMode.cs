/*
 * Add is 0 and the default; Xor comes last at 2.
 */
namespace Evtero.Graphics
{
    public enum MaskMode
    {
        Add,
        Multiply,
        Xor
    }
}
