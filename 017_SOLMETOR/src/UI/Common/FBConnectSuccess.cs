/*
 * Binds a modal scene resource to typed widget fields and exposes string-event triggers for those
 * widgets. InitializeComponents finds each widget by id. It starts at the root for CloseBtn and
 * Mode, then searches inside Mode, OkBtn and TRSMode. It wires the close and OK buttons to the
 * public CloseCommand and OkCommand delegates and builds the nested data model. Each public
 * CloseBtn_* or Mode_* method pushes one fixed string into a single widget's state machine. Every
 * one of them relies on InitializeComponents having run, since the fields stay null until then.
 */
using System;
using SF.Common.UI;
using Evtero.Scene.V2;
using Evtero.Content;
using SOLMETOR.Resources.Core;
using Evtero.Scene.V2.Widgets;
using Evtero.Scene;
using Evtero.Events;
using Evtero;
using Evtero.Utils;
using Button = Evtero.Scene.V2.Widgets.Button;

namespace UI.Common 
{
  /// <summary>
  /// The attribute pairs the class with its scene resource path and the ModalTop constructor kind.
  /// </summary>
  [SceneResource("UI/Common/sceneFBConnectSuccess@.object", ScreenConstructor.ModalTop)]
  public class FBConnectSuccess : UIControl
  {

    private Button _closeBtn;
    /// <summary>
    /// The delegate is read at click time, so it can be assigned or replaced after
    /// InitializeComponents. If it is left null, a click on the close button does nothing.
    /// </summary>
    public Action CloseCommand;
    private SceneObject _mode;
    private Button _okBtn;
    public Action OkCommand;
    private BitmapTextSceneObject _statusMultiplier0Text;
    private NinePatchSceneObject _titleBg;
    private BitmapTextSceneObject _titleTxt;
    private SceneObject _tRSMode;
    private BitmapTextSceneObject _coinsText;
    private BitmapTextSceneObject _line0;
    private BitmapTextSceneObject _totalText;
    private BitmapTextSceneObject _statusBonusText;
    private NinePatchSceneObject _btnBg;
    private SceneObject _vipLabel;
    private SceneObject _boostedLabel;

    /// <summary>
    /// Only the TRSMode container has an accessor; every other widget field is private.
    /// </summary>
    public SceneObject TrsMode
    {
      get { return this._tRSMode; }
    }

    public FBConnectSuccess(SceneObject rootSceneObject, 
      IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
    }

    

    /// <summary>
    /// Keeps four string values in the base Model, each stored under a fixed key, and is handed the
    /// owning control when built.
    /// </summary>
    public class FBConnectSuccessModel : Model
    {
      /// <summary>
      /// The keys are static and shared by every instance. Each property reads and writes only
      /// through its own key, so changing a key string changes which stored value that property
      /// maps to.
      /// </summary>
      private static readonly string CoinsKey = "{Coins}";
      private static readonly string TotalKey = "{Total}";
      private static readonly string StatusBonusKey = "{StatusBonus}";
      private static readonly string StatusMultiplierKey = "{StatusMultiplier}";


      public string Coins
      {
        get { return Get(CoinsKey); }
        set { Set(CoinsKey, value); }
      }
      public string Total
      {
        get { return Get(TotalKey); }
        set { Set(TotalKey, value); }
      }
      public string StatusBonus
      {
        get { return Get(StatusBonusKey); }
        set { Set(StatusBonusKey, value); }
      }
      public string StatusMultiplier
      {
        get { return Get(StatusMultiplierKey); }
        set { Set(StatusMultiplierKey, value); }
      }

      public FBConnectSuccessModel(FBConnectSuccess sceneObject) : base(sceneObject) { }
    }

    /// <summary>
    /// Null until InitializeComponents creates it; each run of that method replaces any earlier
    /// model.
    /// </summary>
    public FBConnectSuccessModel DataModel;

    protected override void InitializeComponents()
    {
      // Only CloseBtn and Mode are looked up from the root. Every later widget is found under Mode
      // or deeper, so Mode must be resolved first.
      _closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
      _closeBtn.Clicked += () =>
      {
        if (this.CloseCommand != null)
          this.CloseCommand();
      };
      _mode = this._sceneObject.FindById<SceneObject>("Mode");
      _okBtn = this._mode.FindById<Button>("OkBtn");
      _okBtn.Clicked += () =>
      {
        if (this.OkCommand != null)
          this.OkCommand();
      };
      _statusMultiplier0Text = this._mode.FindById<BitmapTextSceneObject>("StatusMultiplier0Text");
      _titleBg = this._mode.FindById<NinePatchSceneObject>("TitleBg");
      _titleTxt = this._mode.FindById<BitmapTextSceneObject>("TitleTxt");
      _tRSMode = this._mode.FindById<SceneObject>("TRSMode");
      _coinsText = this._mode.FindById<BitmapTextSceneObject>("CoinsText");
      _line0 = this._mode.FindById<BitmapTextSceneObject>("Line0");
      _totalText = this._mode.FindById<BitmapTextSceneObject>("TotalText");
      _statusBonusText = this._mode.FindById<BitmapTextSceneObject>("StatusBonusText");
      // BtnBg is searched inside the OK button rather than inside Mode, so _okBtn has to be set
      // before this line.
      _btnBg = this._okBtn.FindById<NinePatchSceneObject>("BtnBg");
      // VipLabel and BoostedLabel live under TRSMode, which is assigned a few lines above.
      _vipLabel = this._tRSMode.FindById<SceneObject>("VipLabel");
      _boostedLabel = this._tRSMode.FindById<SceneObject>("BoostedLabel");
      // The model is built after every lookup and before the base call, so the control it receives
      // already has its fields filled.
      DataModel = new FBConnectSuccessModel(this);
      base.InitializeComponents();
    }

    /// <summary>
    /// Sends the literal "up" to the close button's state machine; how the button reacts is decided
    /// by that state machine, not by this method.
    /// </summary>
    public void CloseBtn_Up()
    {
      this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    public void CloseBtn_Dis()
    {
      this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
    }

    /// <summary>
    /// Mode_Default and Mode_Trs switch the Mode container itself. The Mode_OkBtn_* and
    /// Mode_TRSMode_* methods target its children and are sent independently of it.
    /// </summary>
    public void Mode_Default()
    {
      this._mode.StateMachine.SendEvent(new ParamEvent<string>("default"));
    }

    public void Mode_Trs()
    {
      this._mode.StateMachine.SendEvent(new ParamEvent<string>("trs"));
    }

    public void Mode_OkBtn_Up()
    {
      this._okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    /// <summary>
    /// The OK button has four separate up events: up, up_reload, up_lobby and up_great.
    /// </summary>
    public void Mode_OkBtn_UpReload()
    {
      this._okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_reload"));
    }

    public void Mode_OkBtn_UpLobby()
    {
      this._okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_lobby"));
    }

    public void Mode_OkBtn_UpGreat()
    {
      this._okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_great"));
    }

    /// <summary>
    /// Eight tier methods each send one fixed literal to TRSMode and take no parameter. Choosing a
    /// tier from data therefore means branching over these methods.
    /// </summary>
    public void Mode_TRSMode_NoTrs()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));
    }

    public void Mode_TRSMode_Bronze()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
    }

    public void Mode_TRSMode_Silver()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
    }

    public void Mode_TRSMode_Gold()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
    }

    public void Mode_TRSMode_Platinum()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
    }

    public void Mode_TRSMode_Diamond()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
    }

    public void Mode_TRSMode_RoyalDiamond()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
    }

    public void Mode_TRSMode_BlackDiamond()
    {
      this._tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
    }

    /// <summary>
    /// The VIP and boosted labels have their own state machines. Their show/hide and boosted flags
    /// are set separately from the tier chosen on TRSMode.
    /// </summary>
    public void Mode_TRSMode_VipLabel_Hide()
    {
      this._vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
    }

    public void Mode_TRSMode_VipLabel_Show()
    {
      this._vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
    }

    public void Mode_TRSMode_BoostedLabel_NoBoosted()
    {
      this._boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
    }

    public void Mode_TRSMode_BoostedLabel_Boosted()
    {
      this._boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
    }
  }
}
