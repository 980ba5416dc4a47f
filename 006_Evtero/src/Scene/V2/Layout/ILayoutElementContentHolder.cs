/*
 * Lets a layout element receive the SceneObject it holds as content.
 */
namespace Evtero.Scene.V2.Layout
{
    public interface ILayoutElementContentHolder
    {
        void SetContent(SceneObject sceneObject);
    }
}
