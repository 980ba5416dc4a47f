/*
 * Shows the current user's contest standing as an avatar with a border, and stays hidden until the
 * first Update. Update stores the user model, fills the score, prize and rank texts, sets the
 * avatar and calls UpdateBorder. UpdateBorder turns the prize group and the open state into a
 * border state-machine event and sets which texts are visible. A tap on the border toggles the
 * open state and starts or stops a one-shot timer, and when that timer elapses the icon closes
 * again. UpdateBorder reads the stored model, so Update must run first.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
  #region Using Directives


  using Evtero;
  using Evtero.Content;
  using Evtero.Ext;
  using Evtero.Scene.V2;

  using SF.Common;
  using SF.Common.Network;
  using SF.Common.Utils;

  using BRITEVEX.Shared.Tournamania;
  using BRITEVEX.Shared.Tournamania.Model;

  using SF.Common.UI;
  using Evtero.Events;
  using SF.Common.UI.Controls;
  #endregion

  [SceneResource(@"IngameTournamania/sceneUserIcon.object")]
  public class TournamaniaOnTubeIcon : UIControl
  {
    #region Constructor, Destructor

    public TournamaniaOnTubeIcon(SceneObject rootSceneObject, WebImageLoader webImageLoader, IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
      _sceneObject.Hidden = true;
      _border.TouchEvent += ClickAreaOnTouchUp;

      // Stopped right after creation so the countdown begins only when a tap opens the icon.
      _iconCloseTimer = new GameTimer(7000, GameTimer.TimerMode.OneShot);
      _iconCloseTimer.Stop();
      _iconCloseTimer.Elapsed += IconCloseTimerOnElapsed;

      _tubeAvatar = new WebImageSceneObject(rootSceneObject.Game, webImageLoader, true);
      _userAva.AddChild(_tubeAvatar);
    }

    #endregion
    private void UpdateBorder()
    {
      _sceneObject.Hidden = false;

      // Gold takes priority over Blue, and Blue over Pink. In the prize list and closed gives
      // "ShowGoldSmall"; outside it, in the loser group, open and entered gives
      // "ShowBlueExpanded".
      var prizeGroup = _model.IsInPrizeList ? "Gold" : _model.IsPlayingContestInLooserGroup ? "Blue" : "Pink";
      // An open icon whose user has not entered the contest gets "WinToRank" instead of
      // "Expanded".
      var markGroup = _isMyIconOpen ? (_model.HasEnteredContest ? "Expanded" : "WinToRank") : "Small";

      _border.PostStateMachineEvent("Show" + prizeGroup + markGroup);

      if (_model.HasEnteredContest)
      {
        _pTSValueTxt.Hidden = _wonValueTxt.Hidden = !_isMyIconOpen;
      }
      else
      {
        // A user who has not entered also gets the rank text hidden, overriding the HasRank
        // visibility that Update just set.
        _pTSValueTxt.Hidden = _wonValueTxt.Hidden = _bottomTxt.Hidden = true;
      }
    }

    private void ClickAreaOnTouchUp(SceneObject sceneObject, AbstractTouchEvent abstractTouchEvent)
    {
      // Both down and up events arrive here; acting only on the up event makes one tap toggle the
      // state once.
      if (!(abstractTouchEvent is UpEvent))
        return;
      _isMyIconOpen = !_isMyIconOpen;
      UpdateBorder();
      if(_isMyIconOpen)
      {
        _iconCloseTimer.Start();
      }
      else
      {
        // Closing by tap stops the countdown so it cannot close the icon again later.
        _iconCloseTimer.Stop();
      }
    }

    #region Private Methods

    private void IconCloseTimerOnElapsed()
    {
      _isMyIconOpen = false;
      UpdateBorder();
      _iconCloseTimer.Stop();
    }
    #endregion

    #region

    public void Update(ContestUserInfoModel me)
    {
      _model = me;
      _pTSValueTxt.Text = me.Score.ToCommaSeparatedString();
      _wonValueTxt.Text = me.Prize.ToShortenedString(4);
      _bottomTxt.Hidden = !me.HasRank;
      // Concatenating with an empty string turns the rank into its text form.
      _bottomTxt.Text = "" + me.Rank;
      if (me.IsStandalone)
      {
        _tubeAvatar.NormalSpriteRenderer.SpriteFrameSheet = me.StandaloneAvatar;
      }
      else
      {
        // Asks for an avatar that matches the current size of the tube avatar.
        _tubeAvatar.Url = me.GetAvatarForSize(_tubeAvatar.Size);
      }

      UpdateBorder();
    }
    #endregion
    #region Bindings

    /// <summary>
    /// The Border_ methods send the same kind of event names that UpdateBorder builds, but straight
    /// to the border's state machine.
    /// </summary>
    public void Border_ShowGoldExpanded()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowGoldExpanded"));
    }

    public void Border_ShowPinkExpanded()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowPinkExpanded"));
    }

    public void Border_ShowBlueExpanded()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowBlueExpanded"));
    }

    public void Border_ShowBlueSmall()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowBlueSmall"));
    }

    public void Border_ShowPinkWinToRank()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowPinkWinToRank"));
    }

    public void Border_ShowPinkSmall()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowPinkSmall"));
    }

    public void Border_ShowGoldSmall()
    {
      _border.StateMachine.SendEvent(new ParamEvent<string>("ShowGoldSmall"));
    }
    #endregion
    #region Components

    /// <summary>
    /// The rank text under the icon.
    /// </summary>
    private TextRendererSceneObject _bottomTxt;

    /// <summary>
    /// The icon border that shows the prize group state.
    /// </summary>
    private SceneObject _border;

    /// <summary>
    /// True while the icon is expanded; a tap sets or clears it, and the timer clears it.
    /// </summary>
    private bool _isMyIconOpen;

    private SceneObject _userAva;

    private GameTimer _iconCloseTimer;

    private TextRendererSceneObject _t1;

    private TextRendererSceneObject _t2;

    private WebImageSceneObject _tubeAvatar;

    /// <summary>
    /// The last model passed to Update; UpdateBorder reads it on every redraw.
    /// </summary>
    private ContestUserInfoModel _model;

    #endregion

    private TextRendererSceneObject _pTSValueTxt;
    private TextRendererSceneObject _wonValueTxt;
    protected override void InitializeComponents()
    {
        _bottomTxt = _sceneObject.FindById<TextRendererSceneObject>("BottomTxt");
        _border = _sceneObject.FindById<SceneObject>("Border");
        _userAva = _sceneObject.FindById<SceneObject>("UserAva");
        _t1 = _border.FindById<TextRendererSceneObject>("t1");
        _t2 = _border.FindById<TextRendererSceneObject>("t2");
        _pTSValueTxt = _border.FindById<TextRendererSceneObject>("PTSValueTxt");
        _wonValueTxt = _border.FindById<TextRendererSceneObject>("WonValueTxt");
        
        base.InitializeComponents();
    }
  }
}
