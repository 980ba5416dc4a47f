/*
 * Shows a page separator in a scrolling list, taking its width from the separator data while
 * keeping the height the scene loaded with, and switches separator artwork through state events on
 * its SeparatorTypes child.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.MVC;
using Evtero.Scene.V2;
using SF.Common.UI;
using SF.Common.UI.ModelView;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
  [SceneResource("MachineIcons/sceneGameRoomSeparator.object")]
  public class RoomDivider : ScrollSceneItem, IDataView<PageSeparatorData>
  {
    private readonly Size _size;
    private SceneObject _separatorTypes;

    public RoomDivider(SceneObject sceneObject, IHierarchicContentManager contentManager)
      : base(sceneObject, contentManager)
    {
      // Stored so each SetData keeps this original height; e.g. width 40 on a 200-high scene gives
      // 40x200.
      _size = sceneObject.Size;
    }

     public void SetData(PageSeparatorData model, int tag)
     {
       _sceneObject.Size = new Size(model.SeparatorWidth, _size.Height);
     }

    public void SeparatorTypes_ShowClassicRoomMode()
    {
      this._separatorTypes.StateMachine.SendEvent(new ParamEvent<string>("ShowClassicRoomMode"));
    }

    public void SeparatorTypes_ShowFirstMode()
    {
      this._separatorTypes.StateMachine.SendEvent(new ParamEvent<string>("ShowFirstMode"));
    }

    public void SeparatorTypes_ShowSecondMode()
    {
      this._separatorTypes.StateMachine.SendEvent(new ParamEvent<string>("ShowSecondMode"));
    }

    protected override void InitializeComponents()
    {
      // The SeparatorTypes_ methods use this field, so they need setup to have run first.
      this._separatorTypes = this._sceneObject.FindById<SceneObject>("SeparatorTypes");
      base.InitializeComponents();

    }
  }
}
