/*
 * Shows the popup that follows a game unlock, with the game's icon, an optional background image
 * and a play-now button. Initialize stores the game in GameInfo and loads the icon and the
 * background at the same time. Both button handlers read GameInfo.Name to build their analytics
 * paths, so Initialize must run before the user can press either button.
 */
using System.Threading.Tasks;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;


namespace BRITEVEX.Shared.Payments.View
{
    [SceneResource("Popups/sceneItIsYoursWithBGPopup@.object")]
    public class ItIsYoursPopup : Popup<Unit>
    {
        private readonly GameIconProvider _gameIconProvider;
        private readonly RenvatraAnalytics _analytics;
        private readonly SpriteReferenceSceneObject _iconWebImageSceneObject;
        private readonly WebImageSceneObject _backgroundWebImageSceneObject;

        private Button _closeBtn;
        private TextRendererSceneObject _titleTxt;
        private SceneObject _content;
        private TextRendererSceneObject _line1Txt;
        private Button _playNowBtn;
        private SceneObject _iconContainer;
        private SceneObject _imageContainer;
        private TextRendererSceneObject _btnName;

        public ItIsYoursPopup(SceneObject sceneObject, WebImageLoader webImageLoader, GameIconProvider gameIconProvider, RenvatraAnalytics analytics, IHierarchicContentManager contentManager) : base(sceneObject, contentManager)
        {
            _gameIconProvider = gameIconProvider;
            _analytics = analytics;

            _playNowBtn.Clicked += OnPlayNowClicked;
            _closeBtn.Clicked += OnCloseClicked;
            HandleCloseButton(_closeBtn);

            // The icon and background objects are created and placed in their containers here, so
            // they exist even if Initialize never loads anything into them.
            _iconWebImageSceneObject = new SpriteReferenceSceneObject(sceneObject.Game);
            _backgroundWebImageSceneObject = new WebImageSceneObject(sceneObject.Game, webImageLoader, true);

            _iconContainer.AddChild(_iconWebImageSceneObject);
            _imageContainer.AddChild(_backgroundWebImageSceneObject);

            _btnName.Text = "PLAY NOW!";
        }

        public GameModel GameInfo { get; private set; }

        private void OnPlayNowClicked()
        {
            _analytics.TrackUI(string.Format("/pay-to-unlock/{0}/new-game-opened-pop-up/play-now-button/", GameInfo.Name));
            DoClose(default(Unit));
        }
        /// <summary>
        /// Only records the analytics event; unlike OnPlayNowClicked, it does not call DoClose
        /// itself.
        /// </summary>
        private void OnCloseClicked()
        {
            _analytics.TrackUI(string.Format("/pay-to-unlock/{0}/new-game-opened-pop-up/x-button/", GameInfo.Name));
        }

        /// <summary>
        /// Both tasks are started before either is awaited, so the icon request and the image
        /// download overlap; the method completes once both have finished.
        /// </summary>
        public async Task Initialize(GameModel game)
        {
            GameInfo = game;
            var setIconTask = SetIcon();
            var setBackgroundTask = SetBackground();

            await setIconTask;
            await setBackgroundTask;
        }

        private async Task SetBackground()
        {
            // With no background URL, the image object stays empty.
            if (string.IsNullOrEmpty(GameInfo.MachineUnlockBackgroundUrl) == false)
            {
                await _backgroundWebImageSceneObject.LoadImageAsync(GameInfo.MachineUnlockBackgroundUrl);
            }
        }
       
        private async Task SetIcon()
        {
            // The request uses the popup's CloseToken; a null sheet leaves the icon blank.
            var sheet = await _gameIconProvider.Get(GameInfo, CloseToken);
            if (sheet != null)
            {
                _iconWebImageSceneObject.SpriteFrameSheetReference = sheet;
                var size = sheet.FrameArray[0].Dimension;
                // Sets the origin to the centre of the first frame, halving with a right shift: a
                // 128 by 96 frame gets origin (64, 48), and odd sizes round down.
                _iconWebImageSceneObject.TransformModel.Origin = new Vector2D(size.Width >> 1, size.Height >> 1);
            }
        }

        public void Content_ShowWithBg()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowWithBg"));
        }
        public void Content_ShowWithoutBg()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowWithoutBg"));
        }

        /// <summary>
        /// Line1Txt, PlayNowBtn and both containers are searched inside Content, and BtnName inside
        /// the play button, so those parents are found first.
        /// </summary>
        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _content = _sceneObject.FindById<SceneObject>("Content");
            _line1Txt = _content.FindById<TextRendererSceneObject>("Line1Txt");
            _playNowBtn = _content.FindById<Button>("PlayNowBtn");
            _iconContainer = _content.FindById<SceneObject>("IconContainer");
            _imageContainer = _content.FindById<SceneObject>("ImageContainer");
            _btnName = _playNowBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
