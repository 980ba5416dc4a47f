/*
 * None is 0 and the default; LetterBox is 1 and PanScan is 2.
 */
namespace Evtero.Graphics
{
    public enum AspectMode
    {
        None,
        LetterBox,
        PanScan
    }
}
