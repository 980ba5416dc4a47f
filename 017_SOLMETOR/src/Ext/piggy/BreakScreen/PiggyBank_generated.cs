/*
 * Supplies the fields that InitializeComponents fills and one wrapper per named state-machine
 * event. Each wrapper builds a ParamEvent<string> with a fixed event name and sends it to the
 * StateMachine of one resolved object. The wrapper name gives the object path and the event; for
 * example, Mode_Billboard_PiggyCap targets the billboard found under Mode. Because the fields
 * start null, every wrapper needs InitializeComponents to have run first, or the call throws a
 * NullReferenceException.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using System.Linq.Expressions;
using SOLMETOR.Resources.Core;

namespace Ext.piggy.BreakScreen
{
    public partial class PiggyBank
    {
     #region Generated code, DO NOT MODIFY MANUALLY

    #region Components
      /// <summary>
      /// Filled only by InitializeComponents; each field holds the object whose id matches its
      /// name, searched from the parent object named there.
      /// </summary>
      private Evtero.Scene.V2.SceneObject _mode;
      private Evtero.Scene.V2.SceneObject _piggy;
      private Evtero.Scene.V2.SceneObject _finalBillboard;
      private Evtero.Scene.V2.Widgets.Button _tellMeMoreBtn;
      private Evtero.Scene.V2.Widgets.Button _breakBtn;
      private Evtero.Scene.V2.SceneObject _billboard;
      private Evtero.Scene.V2.SceneObject _doubleSeedContainer;
      private Evtero.Scene.V2.SceneObject _benefitsTooltip;
      private Evtero.Scene.V2.Widgets.Button _closeBtn;
      private Evtero.Scene.V2.Widgets.Button _eQ2ToolTip;
      private Evtero.Scene.V2.SceneObject _lightsWall;
      private Evtero.Scene.V2.BitmapTextSceneObject _pricePiggyText;
      private Evtero.Scene.V2.SceneObject _doubleSeed;
      private Evtero.Scene.V2.BitmapTextSceneObject _statusPointsText;
      private Evtero.Scene.V2.SpriteSceneObject _blinkingTextEarthquake;
      private Evtero.Scene.V2.SceneObject _finalBillboardBillboardCoins;
      private Evtero.Scene.V2.SceneObject _billboardBillboardCoins;
      private Evtero.Scene.V2.BitmapTextSceneObject _oldOfferText;
      private Evtero.Scene.V2.BitmapTextSceneObject _multiplierText;
      /// <summary>
      /// These two share the id ValueBillboardText and differ only in the parent object they were
      /// found under.
      /// </summary>
      private Evtero.Scene.V2.MultilineBitmapTextSceneObject _finalBillboardBillboardCoinsValueBillboardText;
      private Evtero.Scene.V2.MultilineBitmapTextSceneObject _billboardBillboardCoinsValueBillboardText;
    #endregion

    #region Tracking
    #endregion

    #region EventWrappers
      public void Mode_PiggyAppearance() {
        // Sends piggy_appearance to the Mode object's own state machine; the four Mode_ wrappers
        // here all target that object, while the later ones target its children.
        _mode.StateMachine.SendEvent(new ParamEvent<string>("piggy_appearance"));
      }
      public void Mode_PiggyRegular() {
        _mode.StateMachine.SendEvent(new ParamEvent<string>("piggy_regular"));
      }
      public void Mode_PiggyBreak() {
        _mode.StateMachine.SendEvent(new ParamEvent<string>("piggy_break"));
      }
      public void Mode_PiggyDisappearance() {
        _mode.StateMachine.SendEvent(new ParamEvent<string>("piggy_disappearance"));
      }
      public void Mode_Piggy_StaticPiggy() {
        // Goes to _piggy, not _mode, so it reaches the piggy child's state machine.
        _piggy.StateMachine.SendEvent(new ParamEvent<string>("static_piggy"));
      }
      public void Mode_Piggy_PiggyCap() {
        // Sends piggy_cap to the piggy; Mode_Billboard_PiggyCap sends the same event name to the
        // billboard, so the receiving object, not the string, tells them apart.
        _piggy.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap"));
      }
      public void Mode_Piggy_AnimPiggyStep1() {
        _piggy.StateMachine.SendEvent(new ParamEvent<string>("anim_piggy_step_1"));
      }
      public void Mode_Piggy_AnimPiggyStep2() {
        _piggy.StateMachine.SendEvent(new ParamEvent<string>("anim_piggy_step_2"));
      }
      public void Mode_TellMeMoreBtn_Up() {
        // Every button wrapper sends the same event name, up; only the target field decides which
        // button's state machine gets it.
        _tellMeMoreBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Mode_BreakBtn_Up() {
        _breakBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Mode_Billboard_RegularBillboard() {
        // Ten billboard events follow. piggy_cap, regular_billboard_discount, piggy_cap_discount
        // and piggy_cap_double_seed each also have an _anim variant, while regular_billboard and
        // regular_billboard_double_seed have none.
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("regular_billboard"));
      }
      public void Mode_Billboard_PiggyCap() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap"));
      }
      public void Mode_Billboard_PiggyCapAnim() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap_anim"));
      }
      public void Mode_Billboard_RegularBillboardDiscount() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("regular_billboard_discount"));
      }
      public void Mode_Billboard_RegularBillboardDiscountAnim() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("regular_billboard_discount_anim"));
      }
      public void Mode_Billboard_PiggyCapDiscount() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap_discount"));
      }
      public void Mode_Billboard_PiggyCapDiscountAnim() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap_discount_anim"));
      }
      public void Mode_Billboard_RegularBillboardDoubleSeed() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("regular_billboard_double_seed"));
      }
      public void Mode_Billboard_PiggyCapDoubleSeed() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap_double_seed"));
      }
      public void Mode_Billboard_PiggyCapDoubleSeedAnim() {
        _billboard.StateMachine.SendEvent(new ParamEvent<string>("piggy_cap_double_seed_anim"));
      }
      public void Mode_DoubleSeedContainer_Hide() {
        // The container and the DoubleSeed object nested in it both accept hide; these two
        // wrappers reach the container, and the next three reach _doubleSeed.
        _doubleSeedContainer.StateMachine.SendEvent(new ParamEvent<string>("hide"));
      }
      public void Mode_DoubleSeedContainer_Show() {
        _doubleSeedContainer.StateMachine.SendEvent(new ParamEvent<string>("show"));
      }
      public void Mode_DoubleSeedContainer_DoubleSeed_Hide() {
        _doubleSeed.StateMachine.SendEvent(new ParamEvent<string>("hide"));
      }
      public void Mode_DoubleSeedContainer_DoubleSeed_Appearance() {
        _doubleSeed.StateMachine.SendEvent(new ParamEvent<string>("appearance"));
      }
      public void Mode_DoubleSeedContainer_DoubleSeed_Disappearance() {
        _doubleSeed.StateMachine.SendEvent(new ParamEvent<string>("disappearance"));
      }
      public void Mode_BenefitsTooltip_BenefitsHide() {
        // The three benefits events go to the tooltip found under Mode, which is also the search
        // root for StatusPointsText.
        _benefitsTooltip.StateMachine.SendEvent(new ParamEvent<string>("benefits_hide"));
      }
      public void Mode_BenefitsTooltip_BenefitsAppearance() {
        _benefitsTooltip.StateMachine.SendEvent(new ParamEvent<string>("benefits_appearance"));
      }
      public void Mode_BenefitsTooltip_BenefitsDisappearance() {
        _benefitsTooltip.StateMachine.SendEvent(new ParamEvent<string>("benefits_disappearance"));
      }
      public void Mode_CloseBtn_Up() {
        _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Mode_EQ2ToolTip_Hide() {
        // Seven wrappers send to the EQ2ToolTip button's state machine, including the same up
        // event the other buttons receive.
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("hide"));
      }
      public void Mode_EQ2ToolTip_StartAnim() {
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("start_anim"));
      }
      public void Mode_EQ2ToolTip_TooltipShow() {
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("tooltip_show"));
      }
      public void Mode_EQ2ToolTip_TooltipHide() {
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("tooltip_hide"));
      }
      public void Mode_EQ2ToolTip_DisEarthquake() {
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("dis_earthquake"));
      }
      public void Mode_EQ2ToolTip_Up() {
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }
      public void Mode_EQ2ToolTip_EarthquakeShow() {
        _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("earthquake_show"));
      }
      public void Mode_LightsWall_LightsWallOff() {
        // The lights wall has only these two events, off and on.
        _lightsWall.StateMachine.SendEvent(new ParamEvent<string>("lights_wall_off"));
      }
      public void Mode_LightsWall_LightsWallOn() {
        _lightsWall.StateMachine.SendEvent(new ParamEvent<string>("lights_wall_on"));
      }
    #endregion
    #endregion
    }
}
