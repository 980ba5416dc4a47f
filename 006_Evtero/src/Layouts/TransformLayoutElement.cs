/*
 * Copies the layout element's Position into its TransformModel whenever the element rectangle
 * changes.
 */
namespace Evtero.Layouts
{
    public abstract class TransformLayoutElement : LayoutElement
    {
        #region Fields

        public Models.TransformModel TransformModel;

        #endregion Fields

        #region Methods

        protected override void OnElementRectChanged()
        {
            TransformModel.Position = Position;
        }

        #endregion Methods
    }
}
