/*
 * Lets a layout element receive the AbstractNode it holds as content.
 */
namespace Evtero.Scene.V3.Layout
{
    public interface ILayoutElementContentHolder
    {
        void SetContent(AbstractNode node);
    }
}
