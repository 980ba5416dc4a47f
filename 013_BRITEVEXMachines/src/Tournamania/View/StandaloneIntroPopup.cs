/*
 * Shows an intro popup that offers play, connect and info actions, and each action closes it with
 * its own IntroPopupResult. The constructor clears the avatar slot. WithAva then adds a sprite
 * sized to that slot and returns the instance for chaining. Disposing through the managed path
 * also unloads this popup's content manager.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
  #region Using Directives

  using Evtero;
  using Evtero.Content;
  using Evtero.Graphics;
  using Evtero.Scene.V2;
  using Evtero.Scene.V2.Widgets;

  using SF.Common;
  using SF.Common.UI;

  #endregion
  [SceneResource("IngameTournamania/StandaloneIntroPopup/sceneUserPopup@.object")]
  public class StandaloneIntroPopup : Popup<IntroPopupResult>
  {
    #region Constructor, Destructor

    public StandaloneIntroPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
      // Relies on the components found in InitializeComponents already being set when this body
      // runs.
      HandleCloseButton(_closeBtn);

      _playNowBtn.Clicked += () => DoClose(IntroPopupResult.PlayNow);
      _connectBtn.Clicked += () => DoClose(IntroPopupResult.ConnectToFacebook);
      _infoButton.Clicked += () => DoClose(IntroPopupResult.ShowInfo);
      _btnName.Text = "PLAY NOW";

      // Clearing here leaves the slot holding only the children that WithAva adds afterwards.
      _userAva.RemoveAllChildren();
    }
    public StandaloneIntroPopup WithAva(SpriteFrameSheet sprite)
    {
      var avaRef = new SpriteReferenceSceneObject(Game);
      avaRef.NormalSpriteRenderer.SpriteFrameSheet = sprite;
      // Takes the slot's size at the time of the call, so the sprite matches the slot as it is
      // now; each call adds one more child.
      avaRef.Size = _userAva.Size;
      _userAva.AddChild(avaRef);

      return this;
    }

    /// <summary>
    /// Disposes the popup and unloads its content.
    /// </summary>
    /// <param name="disposing">Dispose flag</param>
    protected override void Dispose(bool disposing)
    {
      // The base is disposed first and the content is unloaded after it; when disposing is false,
      // the content manager is left untouched.
      base.Dispose(disposing);
      if(disposing)
      {
        ContentManager.UnLoad();
      }
    }
    #endregion
    protected override void InitializeComponents()
    {
        _playNowBtn = _sceneObject.FindById<Button>("PlayNowBtn");
        _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
        _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
        _line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
        _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
        _infoButton = _sceneObject.FindById<Button>("InfoButton");
        _connectBtn = _sceneObject.FindById<Button>("ConnectBtn");
        _userAva = _sceneObject.FindById<SceneObject>("UserAva");
        // The label is looked up inside the play button, so that button must be found before this
        // line.
        _btnName = _playNowBtn.FindById<TextRendererSceneObject>("BtnName");
        
        base.InitializeComponents();
    }

    #region Components

    private Button _playNowBtn;
    private TextRendererSceneObject _line2Txt;
    private TextRendererSceneObject _line1Txt;
    private TextRendererSceneObject _line3Txt;
    private Button _closeBtn;
    private Button _infoButton;
    private Button _connectBtn;
    private SceneObject _userAva;
    private TextRendererSceneObject _btnName;

    #endregion
  }
}
