/*
 * Declares the popup's three component fields and GreatBtn_Up, which sends the up event to the
 * button's state machine. GreatBtn_Up throws if it is called before InitializeComponents has set
 * _greatBtn.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using System.Linq.Expressions;
using SOLMETOR.Resources.Core;

namespace Ext.piggy.Popups
{
    public partial class PiggyIntro
    {
     #region Generated code, DO NOT MODIFY MANUALLY

    #region Components
      private Evtero.Scene.V2.Widgets.Button _greatBtn;
      private Evtero.Scene.V2.BitmapTextSceneObject _valueText;
      private Evtero.Scene.V2.NinePatchSceneObject _btnBg;
    #endregion

    #region Tracking
    #endregion

    #region EventWrappers
      public void GreatBtn_Up() {
        _greatBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
    #endregion
    #endregion
    }
}
