/*
 * Drawable item: Visible and DrawOrder, change events that pass the sender, and Draw with a
 * GameTime and a BatchStateManager.
 */
namespace Evtero
{
    using System;
    using Graphics.Batching;

    public interface IDrawable
    {
        event Action<IDrawable> DrawOrderChanged;
        event Action<IDrawable> VisibleChanged;

        bool Visible { get; set; }
        int DrawOrder { get; set; }

        void Draw(GameTime time, BatchStateManager batcher);
    }
}
