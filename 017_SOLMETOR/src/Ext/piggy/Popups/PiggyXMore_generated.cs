/*
 * Declares the nine component fields filled by InitializeComponents and wrappers that send fixed
 * event names to their state machines. Six events go to the Modes root: an opt_0 and opt_1 pair in
 * each of the plain, promotion and seed forms. The rest reach the three buttons and the DoubleSeed
 * object. Calling a wrapper before InitializeComponents throws, because its field is still null.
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
    public partial class PiggyXMore
    {
     #region Generated code, DO NOT MODIFY MANUALLY

    #region Components
      private Evtero.Scene.V2.SceneObject _modes;
      private Evtero.Scene.V2.Widgets.Button _closeBtn;
      private Evtero.Scene.V2.Widgets.Button _breakBtn;
      private Evtero.Scene.V2.Widgets.Button _openStoreBtn;
      private Evtero.Scene.V2.BitmapTextSceneObject _amountText0;
      private Evtero.Scene.V2.BitmapTextSceneObject _amountText1;
      private Evtero.Scene.V2.SceneObject _doubleSeed;
      private Evtero.Scene.V2.BitmapTextSceneObject _pricePiggyText;
      private Evtero.Scene.V2.BitmapTextSceneObject _multiplierText;
    #endregion

    #region Tracking
    #endregion

    #region EventWrappers
      /// <summary>
      /// The _0 and _1 events differ only in their suffix; each pair's promotion and seed forms are
      /// separate event names, not parameters.
      /// </summary>
      public void Modes_Opt0() {
        _modes.StateMachine.SendEvent(new ParamEvent<string>("opt_0"));
      }
      public void Modes_Opt1() {
        _modes.StateMachine.SendEvent(new ParamEvent<string>("opt_1"));
      }
      public void Modes_Opt0Promotion() {
        _modes.StateMachine.SendEvent(new ParamEvent<string>("opt_0_promotion"));
      }
      public void Modes_Opt1Promotion() {
        _modes.StateMachine.SendEvent(new ParamEvent<string>("opt_1_promotion"));
      }
      public void Modes_Opt0Seed() {
        _modes.StateMachine.SendEvent(new ParamEvent<string>("opt_0_seed"));
      }
      public void Modes_Opt1Seed() {
        _modes.StateMachine.SendEvent(new ParamEvent<string>("opt_1_seed"));
      }
      public void Modes_CloseBtn_Up() {
        // All three buttons receive up; the field the wrapper uses picks the button.
        _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Modes_BreakBtn_Up() {
        _breakBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Modes_OpenStoreBtn_Up() {
        _openStoreBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Modes_DoubleSeed_Appearance() {
        // DoubleSeed here has only appearance and disappearance, with no hide event like the one
        // on the break screen.
        _doubleSeed.StateMachine.SendEvent(new ParamEvent<string>("appearance"));
      }
      public void Modes_DoubleSeed_Disappearance() {
        _doubleSeed.StateMachine.SendEvent(new ParamEvent<string>("disappearance"));
      }
    #endregion
    #endregion
    }
}
