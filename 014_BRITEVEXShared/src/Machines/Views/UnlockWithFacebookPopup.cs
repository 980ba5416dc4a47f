/*
 * Offers to unlock a game by connecting to Facebook. ForGame stores the game, fills the
 * description and starts loading the game's icon into a sprite object that the constructor added
 * to the icon container. Connect raises ConnectToFacebookClicked and close resolves the popup;
 * each first logs a UI analytics path built from the game's name.
 */
using System;
using SF.Common;
using SF.Common.UI;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;
using Evtero.Graphics;

namespace BRITEVEX.Shared.Machines.Views
{
  [SceneResource("Popups/sceneUnlockWithFBPopup@.object")]
  public class UnlockWithFacebookPopup : Popup<Unit>
  {
    private readonly GameIconProvider _gameIconProvider;
    private readonly RenvatraAnalytics _analytics;
    private readonly SpriteReferenceSceneObject _iconWebImageSceneObject;
    private TextRendererSceneObject _titleTxt;
    private MultilineTextRendererSceneObject _line1Txt;
    private global::Evtero.Scene.V2.Widgets.Button _connectBtn;
    private SceneObject _iconContainer;
    private SceneObject _imageContainer;
    private global::Evtero.Scene.V2.Widgets.Button _closeBtn;
    private TextRendererSceneObject _btnName;
    /// <summary>
    /// Starts with an empty handler, so raising it works with no subscribers.
    /// </summary>
    public event Action ConnectToFacebookClicked = delegate { };

    public UnlockWithFacebookPopup(SceneObject rootSceneObject,
      GameIconProvider gameIconProvider,
      RenvatraAnalytics analytics,
      Evtero.Content.IHierarchicContentManager contentManager)
        : base(rootSceneObject, contentManager)
    {
      _gameIconProvider = gameIconProvider;
      _analytics = analytics;
      // One sprite object for the popup's life; each loaded icon replaces its sprite reference.
      _iconWebImageSceneObject = new SpriteReferenceSceneObject(rootSceneObject.Game);
      _iconContainer.AddChild(_iconWebImageSceneObject);

      _connectBtn.Clicked += OnConnectClicked;
      _closeBtn.Clicked += OnCloseClicked;
    }

    public GameModel GameModel { get; set; }

    /// <summary>
    /// Call before either button is pressed, since both handlers read GameModel.Name.
    /// </summary>
    public UnlockWithFacebookPopup ForGame(GameModel game)
    {
      GameModel = game;
      // A null description shows as empty text.
      _line1Txt.Text = game.FacebookUnlockDescription ?? string.Empty;
      SetIcon();

      return this;
    }

    private async void SetIcon()
    {
      // Not awaited by ForGame; a null sprite leaves the object as it was.
      var sprite = await _gameIconProvider.Get(GameModel, CloseToken);
      if (sprite != null)
      {
        _iconWebImageSceneObject.SpriteFrameSheetReference = sprite;
        var size = sprite.FrameArray[0].Dimension;
        // Centres the origin on the first frame, halving with a shift: a 101x60 frame gives (50,
        // 30).
        _iconWebImageSceneObject.TransformModel.Origin = new Vector2D(size.Width >> 1, size.Height >> 1);
      }
    }

    private void OnConnectClicked()
    {
      _analytics.TrackUI(string.Format("/lobby/connect_to_unlock/{0}/fb_connect", GameModel.Name));
      // Leaves the popup open; only the close button resolves it here.
      ConnectToFacebookClicked();
    }

    private void OnCloseClicked()
    {
      _analytics.TrackUI(string.Format("/lobby/connect_to_unlock/{0}/close", GameModel.Name));
      DoClose(Unit.Nothing);
    }

    protected override void InitializeComponents()
    {
      this._titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
      this._line1Txt = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
      this._connectBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("ConnectBtn");
      this._iconContainer = _sceneObject.FindById<SceneObject>("IconContainer");
      this._imageContainer = _sceneObject.FindById<SceneObject>("ImageContainer");
      this._closeBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("CloseBtn");
      this._btnName = _connectBtn.FindById<TextRendererSceneObject>("BtnName");
      base.InitializeComponents();
    }
  }
}
