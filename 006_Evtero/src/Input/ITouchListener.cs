/*
 * Touch callbacks; Move, End and Cancel also receive the Begin touch, relating later stages to the
 * start.
 */
namespace Evtero.Input
{
    public interface ITouchListener
    {
        void Begin(Touch begin);
        void Move(Touch begin, Touch move);
        void End(Touch begin, Touch up);
        void Cancel(Touch begin);
    }
}
