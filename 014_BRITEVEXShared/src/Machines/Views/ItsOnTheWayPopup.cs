/*
 * Reuses one popup scene for several download messages about a game. Each As* method first
 * switches the Content panel's state machine to a layout, then fills in texts, and returns the
 * popup for chaining. Both the close button and the main button dismiss it with Unit.Nothing.
 * InitializeComponents must find Content before the other children, since most lookups are
 * relative to it.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Machines.Views
{
    [SceneResource("Popups/sceneItIsOnTheWay@.object", ScreenConstructor.Anchored)]
    public class ItsOnTheWayPopup : Popup<Unit>
    {
        #region UI Components

        private SceneObject _content;
        private Button _closeBtn;
        private SceneObject _infoIcon;
        private TextRendererSceneObject _infoText;
        private TextRendererSceneObject _t0;
        private MultilineTextRendererSceneObject _multilineText;
        private Button _mainBtn;
        private TextRendererSceneObject _btnName;

        #endregion


        #region Initialization

        public ItsOnTheWayPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // As in the other popups, this wiring uses fields that are assigned only in
            // InitializeComponents.
            HandleCloseButton(_closeBtn);
            _mainBtn.Clicked += () => DoClose(Unit.Nothing);
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Shows progress for a game that is already downloading; the percentage is rounded with
        /// F0, so 42.6 becomes "43% downloaded". Only this variant sets the button label.
        /// </summary>
        public ItsOnTheWayPopup AsItsOnTheWay(string gameName, float percentDownloaded)
        {
            Content_ShowOnTheWay();
            _multilineText.Text = $"{gameName} is being downloaded."
                                  + "\r\nEnjoy your other games in the meantime.";
            _infoText.Text = $"{percentDownloaded:F0}% downloaded";
            _btnName.Text = "OK";

            return this;
        }

        /// <summary>
        /// Same message text as AsDownloadRequired; only the layout event sent to the state machine
        /// differs.
        /// </summary>
        public ItsOnTheWayPopup AsDownloadAvailable(string gameName)
        {
            Content_ShowDownloadAvailable();
            _multilineText.Text = gameName + "\r\nwill start downloading shortly.\r\nMeanwhile you can play other available games.";
            return this;
        }

        public ItsOnTheWayPopup AsUpdateAvailable(string gameName)
        {
            // Reuses the download-required layout but replaces the heading text t0 with an update
            // title.
            Content_ShowDownloadRequired();
            _t0.Text = "UPDATE AVAILABLE";
            _multilineText.Text = $"A new version of {gameName} is available."
                                  + "\r\nDo you want to download it now?";
            return this;
        }

        public ItsOnTheWayPopup AsDownloadRequired(string gameName)
        {
            Content_ShowDownloadRequired();
            _multilineText.Text = gameName + "\r\nwill start downloading shortly.\r\nMeanwhile you can play other available games.";
            return this;
        }

        /// <summary>
        /// size is treated as bytes and divided by 1048576 to give megabytes rounded with F0, so
        /// 52428800 shows as 50.
        /// </summary>
        public ItsOnTheWayPopup AsDownloadRequiredOn3G(string gameName, int size)
        {
            Content_ShowDownloadRequired();
            _multilineText.Text = gameName +
                                  "\r\n" + $"requires downloading a {size / 1048576f:F0} MB." +
                                  "\r\nIt is recommended to switch to a Wi-Fi connection.";
            return this;
        }

        #endregion


        #region UI Panels Switching

        public void Content_ShowDownloadRequired()
        {
            // Each Content_Show method sends one named event to the Content state machine; the
            // string is the only link to the layout defined in the scene resource.
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowDownloadRequired"));
        }

        public void Content_ShowDownloadAvailable()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowDownloadAvailable"));
        }

        public void Content_ShowOnTheWay()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowOnTheWay"));
        }

        #endregion


        #region Component Lifecycle

        protected override void InitializeComponents()
        {
            _content = _sceneObject.FindById<SceneObject>("Content");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _infoIcon = _content.FindById<SceneObject>("InfoIcon");
            _infoText = _content.FindById<TextRendererSceneObject>("InfoText");
            _t0 = _content.FindById<TextRendererSceneObject>("t0");
            _multilineText = _content.FindById<MultilineTextRendererSceneObject>("multilineText");
            _mainBtn = _content.FindById<Button>("MainBtn");
            // The label lives under MainBtn, so the button has to be found first.
            _btnName = _mainBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }

        #endregion
    }
}
