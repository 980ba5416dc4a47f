/*
 * Never is 0 and the default; Always comes last at 7.
 */
namespace Evtero.Graphics
{
    public enum CompareFunction
    {
        Never,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
        Equal,
        NotEqual,
        Always
    }
}
