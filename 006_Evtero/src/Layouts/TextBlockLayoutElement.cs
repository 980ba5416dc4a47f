/*
 * Layout element for a text block: the preferred size comes from a settable field, and each rect
 * change sets both the renderer's format bounds and its size to the new rect size.
 */
namespace Evtero.Layouts
{
    using Evtero.Renderers;

    public class TextBlockLayoutElement : TransformLayoutElement
    {
        public TextBlockRenderer TextBlockRenderer;
        public Size PrefferedSize;

        protected override Size GetPrefferedSize()
        {
            return this.PrefferedSize;
        }

        protected override void OnElementRectChanged()
        {
            base.OnElementRectChanged();
            this.TextBlockRenderer.FormatBounds = new Size(this.Size);
            this.TextBlockRenderer.Size = new Size(this.Size);
        }
    }
}
