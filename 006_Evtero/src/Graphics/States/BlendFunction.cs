/*
 * Blend equations; ReverseSubtract and SubtractSrc share value 2, so they are one value and
 * compare equal.
 */
namespace Evtero.Graphics.States
{
    public enum BlendFunction
    {
        Add             = 0,
        Subtract        = 1,
        ReverseSubtract = 2,
        SubtractSrc     = 2,
        Min             = 3,
        Max             = 4,
    }
}
