namespace Evtero.Scene.V2.Widgets
{
    public interface IScrollBar
    {
        void Show(); // Makes the scroll bar visible
        void UpdateSize(Size viewPortSize, Size contentSize);
        void UpdatePosition(Vector2D contentPosition);
        void Hide();
    }
}
