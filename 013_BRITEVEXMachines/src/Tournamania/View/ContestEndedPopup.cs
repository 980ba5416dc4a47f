/*
 * Shows an end-of-contest popup whose result tells the caller whether to open the history or just
 * close. The constructor labels both buttons and wires the close button and both button clicks
 * into DoClose, each with its own result. It also hands Intro_Show to the popup behavior as a
 * callback, which drives the intro's state machine. WithData fills in the headline text and
 * returns the same instance, so it can be chained after construction.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
  #region Using Directives

  using Evtero;
  using Evtero.Content;
  using Evtero.Scene.V2;
  using Evtero.Scene.V2.Widgets;

  using SF.Common;
  using SF.Common.UI;
  using Evtero.Ext;
  using BRITEVEX.Shared.Tournamania.Model;
  using BRITEVEX.Shared.Tournamania;
  using Evtero.Events;
  #endregion
  [SceneResource(@"IngameTournamania/sceneEndOfContestPopup@.object")]
  public class ContestEndedPopup : Popup<ContestEndedPopup.ContestEndedPopupResult>
  {
    /// <summary>
    /// Ok is declared as Close, so both share one underlying value and a result of Ok compares
    /// equal to Close.
    /// </summary>
    public enum ContestEndedPopupResult
    {
      Close,
      GoToHistory,
      Ok = Close
    }
    #region Constructor, Destructor

    private readonly TournamaniaPopupBehavior _popupBehavior;
    public ContestEndedPopup(SceneObject rootSceneObject, TournamaniaPopupBehavior popupBehavior, IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
      // The body reads the widget fields, so the lookups in InitializeComponents must already have
      // run when it starts.
      HandleCloseButton(_closeBtn);
      _popupBehavior = popupBehavior;
      // Only a delegate is passed here; the intro gets "show" whenever the behavior invokes it,
      // not necessarily now.
      _popupBehavior.DisplayIosCaution(Intro_Show);
      _historyBtnBtnName.Text = "HISTORY";
      _keepPlayingBtnBtnName.Text = "KEEP PLAYING";
      _historyBtn.Clicked += () => DoClose(ContestEndedPopupResult.GoToHistory);
      _keepPlayingBtn.Clicked += () => DoClose(ContestEndedPopupResult.Close);
    }
    public ContestEndedPopup WithData(string contestName)
    {
      // For the name "Spring Cup" this gives "Spring Cup has ended"; a null name interpolates as
      // empty, giving " has ended".
      _line1Txt.Text = $"{contestName} has ended";
      return this;
    }
    #endregion
    public void Intro_Hide()
    {
      _intro.StateMachine.SendEvent(new ParamEvent<string>("hide"));
    }

    public void Intro_Show()
    {
      _intro.StateMachine.SendEvent(new ParamEvent<string>("show"));
    }
    protected override void InitializeComponents()
    {
        _keepPlayingBtn = _sceneObject.FindById<Button>("KeepPlayingBtn");
        _historyBtn = _sceneObject.FindById<Button>("HistoryBtn");
        _intro = _sceneObject.FindById<SceneObject>("intro");
        _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
        _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
        _line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
        _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
        _introTxt = _intro.FindById<TextRendererSceneObject>("IntroTxt");
        // Both labels share the id "BtnName", so each one is searched inside its own button, and
        // the buttons must be found first.
        _keepPlayingBtnBtnName = _keepPlayingBtn.FindById<TextRendererSceneObject>("BtnName");
        _historyBtnBtnName = _historyBtn.FindById<TextRendererSceneObject>("BtnName");
        
        base.InitializeComponents();
    }

    #region Components

    private Button _keepPlayingBtn;
    private Button _historyBtn;
    private SceneObject _intro;
    private TextRendererSceneObject _line1Txt;
    private TextRendererSceneObject _line2Txt;
    private TextRendererSceneObject _line3Txt;
    private Button _closeBtn;
    private TextRendererSceneObject _introTxt;
    private TextRendererSceneObject _keepPlayingBtnBtnName;
    private TextRendererSceneObject _historyBtnBtnName;

    #endregion
  }
}
