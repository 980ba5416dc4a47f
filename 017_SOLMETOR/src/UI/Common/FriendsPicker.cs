/*
 * Binds a modal friend-list scene to typed widget fields and exposes state triggers for it.
 * InitializeComponents finds CloseBtn and Pages under the root and every other widget under Pages.
 * It hooks the close, gift-all and delete buttons to public Action delegates and then calls the
 * base. Accessors hand out the search box, checkbox, buttons, item container and scroll bar so
 * callers can work with them directly. The Pages_* methods switch the panel between preloader,
 * send_list, error, no_friends and generic states.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using Button = Evtero.Scene.V2.Widgets.Button;

namespace UI.Common 
{
  /// <summary>
  /// The attribute pairs the class with its scene resource path and the ModalTop constructor kind.
  /// </summary>
  [SceneResource("UI/Common/sceneFriendsPicker@.object", ScreenConstructor.ModalTop)]
  public class FriendsPicker : UIControl
  {

    private Button _closeBtn;
    public Action CloseCommand;
    private SceneObject _pages;
    private SpriteSceneObject _loader;
    private SceneObject _placeItems;
    private TtfTextEdit _findName;
    private ProgressBar _scrollBarContainer;
    private NinePatchSceneObject _titleBg;
    private BitmapTextSceneObject _levelText;
    private BitmapTextSceneObject _line0;
    private BitmapTextSceneObject _line1;
    private CheckBox _playingFriendsChb;
    private Button _giftAllBtn;
    public Action GiftallCommand;
    private Button _deleteBtn;
    public Action DeleteCommand;
    private BitmapTextSceneObject _titleText;

    /// <summary>
    /// Seven widgets get accessors. The loader, title background, level text, the two text lines
    /// and the title text have none.
    /// </summary>
    public Button CloseBtn
    {
      get { return this._closeBtn; }
    }
    public TtfTextEdit FindName
    {
      get { return this._findName; }
    }
    public CheckBox PlayingFriendsChb
    {
      get { return this._playingFriendsChb; }
    }
    public Button DeleteBtn
    {
      get { return this._deleteBtn; }
    }
    public Button GiftAllBtn
    {
      get { return this._giftAllBtn; }
    }
    public SceneObject PlaceItems
    {
      get { return this._placeItems; }
    }
    public ProgressBar ScrollBarContainer
    {
      get { return this._scrollBarContainer; }
    }

    public FriendsPicker(SceneObject rootSceneObject, 
      IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
    }

    /// <summary>
    /// Pages must be found before its children, because every later lookup searches under it.
    /// </summary>
    protected override void InitializeComponents()
    {
      _closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
      _closeBtn.Clicked += () =>
      {
        if (this.CloseCommand != null)
          this.CloseCommand();
      };
      _pages = this._sceneObject.FindById<SceneObject>("Pages");
      _loader = this._pages.FindById<SpriteSceneObject>("Loader");
      _placeItems = this._pages.FindById<SceneObject>("PlaceItems");
      _findName = this._pages.FindById<TtfTextEdit>("FindName");
      _scrollBarContainer = this._pages.FindById<ProgressBar>("ScrollBarContainer");
      _titleBg = this._pages.FindById<NinePatchSceneObject>("TitleBg");
      _levelText = this._pages.FindById<BitmapTextSceneObject>("LevelText");
      _line0 = this._pages.FindById<BitmapTextSceneObject>("Line0");
      _line1 = this._pages.FindById<BitmapTextSceneObject>("Line1");
      _playingFriendsChb = this._pages.FindById<CheckBox>("PlayingFriendsChb");
      _giftAllBtn = this._pages.FindById<Button>("GiftAllBtn");
      // Each button handler reads its delegate at click time and skips a null one, so commands can
      // be set or cleared after initialization.
      _giftAllBtn.Clicked += () =>
      {
        if (this.GiftallCommand != null)
          this.GiftallCommand();
      };
      _deleteBtn = this._pages.FindById<Button>("DeleteBtn");
      _deleteBtn.Clicked += () =>
      {
        if (this.DeleteCommand != null)
          this.DeleteCommand();
      };
      _titleText = this._pages.FindById<BitmapTextSceneObject>("TitleText");
      // No data model is created in this control; the base initialization runs only after all
      // fields are set.
      base.InitializeComponents();
    }

    public void CloseBtn_Up()
    {
      this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    public void CloseBtn_Dis()
    {
      this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
    }

    /// <summary>
    /// Each Pages_* method sends one literal event to the Pages container; which children appear in
    /// each state is left to its state machine.
    /// </summary>
    public void Pages_Preloader()
    {
      this._pages.StateMachine.SendEvent(new ParamEvent<string>("preloader"));
    }

    public void Pages_SendList()
    {
      this._pages.StateMachine.SendEvent(new ParamEvent<string>("send_list"));
    }

    public void Pages_Error()
    {
      this._pages.StateMachine.SendEvent(new ParamEvent<string>("error"));
    }

    public void Pages_NoFriends()
    {
      this._pages.StateMachine.SendEvent(new ParamEvent<string>("no_friends"));
    }

    public void Pages_Generic()
    {
      this._pages.StateMachine.SendEvent(new ParamEvent<string>("generic"));
    }

    /// <summary>
    /// The checkbox and the gift-all button each have both up and dis triggers.
    /// </summary>
    public void Pages_PlayingFriendsChb_Up()
    {
      this._playingFriendsChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    public void Pages_PlayingFriendsChb_Dis()
    {
      this._playingFriendsChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
    }

    public void Pages_GiftAllBtn_Up()
    {
      this._giftAllBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    public void Pages_GiftAllBtn_Dis()
    {
      this._giftAllBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
    }

    /// <summary>
    /// The delete button has only an up trigger in this class; there is no dis method for it here.
    /// </summary>
    public void Pages_DeleteBtn_Up()
    {
      this._deleteBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }
  }
}
