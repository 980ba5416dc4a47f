/*
 * Binds a lobby banner scene resource to a control. It looks up the banner button, badge sprites,
 * progress bar, timer and cancel elements by id, and exposes the two buttons plus Percent and
 * Timer text through a model. Clicks on the banner and cancel buttons are forwarded to the
 * BannerCommand and CancelCommand delegates, and callers set the button visuals by sending
 * state-machine events.
 */
using SOLMETOR;
using SOLMETOR.Resources;
using SOLMETOR.Resources.Core;
using Facebook.Common;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using System;
using System.Collections.Generic;

namespace UI.Lobby
{
	[SceneResource("UI/Lobby/sceneBannerElements.object", ScreenConstructor.Pattern2)]
	public class BannerElements : UIControl
	{
        /// <summary>
        /// Holds two string values under placeholder keys; every read and write goes through the
        /// base Model's Get and Set.
        /// </summary>
        public class BannerElementsModel : Model {
            public BannerElementsModel(BannerElements sceneObject)
                : base(sceneObject)
            {
            }

            public string Percent
            {
                get { return Get(PercentKey); }
                set { Set(PercentKey, value); }
            }
            private static readonly string PercentKey = "{Percent}";

            public string Timer
            {
                get { return Get(TimerKey); }
                set { Set(TimerKey, value); }
            }
            private static readonly string TimerKey = "{Timer}";
        }

        private Button _bannerBtn;
        
		private SpriteSceneObject _new;
		private SpriteSceneObject _comingsoon;
		private SpriteSceneObject _featured;
		private SceneObject _slot_in_progress;
        private SpriteSceneObject _downloadIcon;
        private SpriteSceneObject _maintenance;
        private SceneObject _justForYou;
        
		private SceneObject _cancel;

		private SceneObject _bannerContainer;
		private ProgressBar _progress;
        private BitmapTextSceneObject _timerText;
        private SceneObject _cancelTap;
        private Button _cancelBtn;
        
		/// <summary>
		/// Holds every PreloaderText found under the progress bar, not just the first.
		/// </summary>
		private IReadOnlyCollection<BitmapTextSceneObject> _progressPreloaderText;

        public BannerElementsModel DataModel;

        public Button BannerBtn { get { return _bannerBtn; } }
        public Button CancelBtn {  get { return _cancelBtn; } }
        public SceneObject CancelTap { get { return _cancelTap; } }

        /// <summary>
        /// The click handlers read this when a click happens, so it can be assigned or replaced
        /// after initialization; while it is null, a banner click does nothing.
        /// </summary>
        public Action BannerCommand;
        public Action CancelCommand;

        public BannerElements(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_bannerBtn = _sceneObject.FindById<Button>("BannerBtn");
            // The delegate is checked on each click, so a click before any command is assigned
            // does not throw.
            _bannerBtn.Clicked += () => {
                if (BannerCommand != null) {
                    BannerCommand();
                }
            };
            
			_new = _sceneObject.FindById<SpriteSceneObject>("New");
			_comingsoon = _sceneObject.FindById<SpriteSceneObject>("Comingsoon");
			_featured = _sceneObject.FindById<SpriteSceneObject>("Featured");
			_slot_in_progress = _sceneObject.FindById<SceneObject>("slot_in_progress");
            _downloadIcon = _sceneObject.FindById<SpriteSceneObject>("DownloadIcon");
            _maintenance = _sceneObject.FindById<SpriteSceneObject>("Maintenance");
            _justForYou = _sceneObject.FindById<SceneObject>("JustForYou");

            _cancel = _sceneObject.FindById<SceneObject>("Cancel");
            
			// These lookups search inside parents found above, so _bannerBtn, _slot_in_progress,
			// _justForYou and _cancel must be assigned before these lines run.
			_bannerContainer = _bannerBtn.FindById<SceneObject>("BannerContainer");
			_progress = _slot_in_progress.FindById<ProgressBar>("Progress");
            _timerText = _justForYou.FindById<BitmapTextSceneObject>("TimerText");

            _cancelTap = _cancel.FindById<SceneObject>("CancelTap");
            _cancelBtn = _cancel.FindById<Button>("CancelBtn");
            _cancelBtn.Clicked += () => {
                if (CancelCommand != null) {
                    CancelCommand();
                }
            };
            
			_progressPreloaderText = _progress.FindAllById<BitmapTextSceneObject>("PreloaderText");

            // The model is created after every element is found and before the base initialization
            // runs.
            DataModel = new BannerElementsModel(this);

			base.InitializeComponents();
		}

		public void BannerBtn_Up()
		{
			// Sends an "up" event to the banner button's state machine; the button itself defines
			// the resulting state change.
			_bannerBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
        
        public void Cancel_CancelBtn_Up()
        {
            _cancelBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void Cancel_CancelBtn_Dis()
        {
            // Uses the same pattern as the two methods above, sending the "dis" event to the
            // cancel button.
            _cancelBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
    }
}
