/*
 * Wraps the loading scene resource as a UI control; component setup finds its Loading child, which
 * Loading_Default then sends the default state event.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common.UI;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
  [SceneResource("MachineIcons/sceneLoading@.object")]
  public class IconLoadingView : UIControl
  {
    private SceneObject _loading;

    public IconLoadingView(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
    }

    public void Loading_Default()
    {
      this._loading.StateMachine.SendEvent(new ParamEvent<string>("default"));
    }

    protected override void InitializeComponents()
    {
      // Loading_Default depends on this lookup having found the child.
      this._loading = this._sceneObject.FindById<SceneObject>("Loading");
      base.InitializeComponents();
    }
  }
}
