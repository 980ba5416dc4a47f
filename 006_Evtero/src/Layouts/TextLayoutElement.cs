/*
 * Sizes a layout element from its text renderer. The preferred size is the renderer's text bounds,
 * and each rectangle change pushes the element's Size back to the renderer.
 */
namespace Evtero.Layouts
{
    public class TextLayoutElement : TransformLayoutElement
    {
        #region Fields

        public Renderers.ITextLineRenderer TextLineRenderer;

        #endregion Fields

        #region Methods

        protected override Size GetPrefferedSize()
        {
            return new Size(TextLineRenderer.TextBounds);
        }

        protected override void OnElementRectChanged()
        {
            base.OnElementRectChanged();

            TextLineRenderer.Size = new Size(Size);
        }

        #endregion Methods
    }
}
