/*
 * Layout element for a sprite renderer. Its preferred size is the current frame's dimension, or
 * empty without a frame sheet. Each rect change is passed on as the renderer's size.
 */
namespace Evtero.Layouts
{
    using Evtero.Graphics;
    using Evtero.Renderers;

    public class SpriteLayoutElement : TransformLayoutElement
    {
        public AbstractSpriteRenderer SpriteRenderer;

        protected override Size GetPrefferedSize()
        {
            var frame = this.SpriteRenderer.Frame;
            SpriteFrameSheet frameSheet = this.SpriteRenderer.SpriteFrameSheet;
            if (frameSheet != null)
            {
                return frameSheet.FrameArray[frame].Dimension;
            }

            return Evtero.Size.Empty;
        }

        protected override void OnElementRectChanged()
        {
            base.OnElementRectChanged();
            this.SpriteRenderer.Size = new Size(this.Size);
        }
    }
}
