/*
 * Builds a Tournamania message popup from one scene resource and switches it between a
 * level-requirement notice, a maintenance notice and a Facebook-connect offer.
 * InitializeComponents finds the scene parts and the constructor wires the close and OK buttons.
 * One of the As… methods then sends state-machine events that pick the content, header and button
 * layout, and fills the texts. Each As… method returns the popup itself, so it can be chained
 * after construction. Every OK click closes the popup with Unit.Nothing; the Facebook variant adds
 * a second action to the same click.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.Tournamania;

namespace BRITEVEX.Machines.Tournamania.View
{
    [SceneResource("Tournamania/sceneTournamaniaGenericPopup@.object")]
    public class TournamaniaGenericPopup : Popup<Unit>
    {
        /// <summary>
        /// Gets Intro_Show as a callback in the constructor; the intro is shown only if this
        /// behavior invokes that callback.
        /// </summary>
        private TournamaniaPopupBehavior _deviceBehavior;
        private SceneObject _buttonContainer;
        private SceneObject _content;
        private SceneObject _intro;
        private Button _closeBtn;
        private SceneObject _headerIcon;
        private Button _okBtn;
        private TextRendererSceneObject _line2Txt;
        private TextRendererSceneObject _keepPlayingLevelNumberTxt;
        private TextRendererSceneObject _line3Txt;
        private TextRendererSceneObject _titleTxt;
        private TextRendererSceneObject _introTxt;
        private IReadOnlyCollection<TextRendererSceneObject> _contentLine1Txt;
        private IReadOnlyCollection<TextRendererSceneObject> _okBtnBtnName;

        public TournamaniaGenericPopup(SceneObject rootSceneObject, TournamaniaPopupBehavior deviceBehavior, IHierarchicContentManager contentManager)
                : base(rootSceneObject, contentManager)
        {
            // _closeBtn and _okBtn are assigned only in InitializeComponents, so this body depends
            // on that lookup having already run during base construction.
            HandleCloseButton(_closeBtn);
            _deviceBehavior = deviceBehavior;
            _deviceBehavior.DisplayIosCaution(Intro_Show);
            _okBtn.Clicked += () => DoClose(Unit.Nothing);
        }

        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public event Action ConnectToFacebook = () => { };

        /// <summary>
        /// Shows the level-requirement notice with a small OK button; for minLevel 15 the label
        /// reads "Live Tournamania is open only from level 15".
        /// </summary>
        public TournamaniaGenericPopup AsLevelInfo(int minLevel)
        {
            Content_ShowKeepPlaying();
            ButtonContainer_ShowSmallButton();
            // FindAllById can return several BtnName labels under the OK button, so each of them
            // gets the same text.
            foreach (var o in _okBtnBtnName)
            {
                o.Text = "OK";
            }
            _keepPlayingLevelNumberTxt.Text = "Live Tournamania is open only from level " + minLevel;
            return this;
        }

        /// <summary>
        /// Shows the maintenance notice with the cup header and a medium button labelled with
        /// buttonText; pressing that button still only closes the popup.
        /// </summary>
        public TournamaniaGenericPopup AsMaintenance(string buttonText)
        {
            HeaderIcon_ShowCup();
            Content_ShowMaintenanceMode();
            ButtonContainer_ShowMediumButton();
            foreach (var o in _okBtnBtnName)
            {
                o.Text = buttonText;
            }
            return this;
        }

        public TournamaniaGenericPopup AsConnectToFbInfo()
        {
            Content_ShowWinBig();
            ButtonContainer_ShowFacebookConnect();
            // Adds to the close handler from the constructor instead of replacing it, so one click
            // both closes the popup and raises ConnectToFacebook; calling this method twice
            // subscribes twice and raises the event twice per click.
            _okBtn.Clicked += () => ConnectToFacebook();
            return this;
        }

        #region state machine events

        /// <summary>
        /// Each method below sends one named event to a part's state machine; the string must match
        /// an event that part's state machine handles in the scene resource.
        /// </summary>
        public void ButtonContainer_ShowFacebookConnect()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowFacebookConnect"));
        }

        public void ButtonContainer_ShowSmallButton()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowSmallButton"));
        }

        public void ButtonContainer_ShowWideButton()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowWideButton"));
        }

        public void ButtonContainer_ShowMediumButton()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowMediumButton"));
        }

        public void Content_ShowKeepPlaying()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowKeepPlaying"));
        }

        public void Content_ShowTooPopular()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowTooPopular"));
        }

        public void Content_ShowMaintenanceMode()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowMaintenanceMode"));
        }

        public void Content_ShowWinBig()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowWinBig"));
        }

        public void Intro_Hide()
        {
            _intro.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void Intro_Show()
        {
            _intro.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }

        public void HeaderIcon_ShowCup()
        {
            _headerIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowCup"));
        }

        public void HeaderIcon_ShowText()
        {
            _headerIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowText"));
        }
        #endregion

        protected override void InitializeComponents()
        {
            // OkBtn is searched inside ButtonContainer, the text fields inside Content and
            // IntroTxt inside intro, so the container lookups must come first;
            // base.InitializeComponents runs only after every field is set.
            _buttonContainer = _sceneObject.FindById<SceneObject>("ButtonContainer");
            _content = _sceneObject.FindById<SceneObject>("Content");
            _intro = _sceneObject.FindById<SceneObject>("intro");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _headerIcon = _sceneObject.FindById<SceneObject>("HeaderIcon");
            _okBtn = _buttonContainer.FindById<Button>("OkBtn");
            _line2Txt = _content.FindById<TextRendererSceneObject>("Line2Txt");
            _keepPlayingLevelNumberTxt = _content.FindById<TextRendererSceneObject>("KeepPlayingLevelNumberTxt");
            _line3Txt = _content.FindById<TextRendererSceneObject>("Line3Txt");
            _titleTxt = _content.FindById<TextRendererSceneObject>("TitleTxt");
            _introTxt = _intro.FindById<TextRendererSceneObject>("IntroTxt");
            _contentLine1Txt = _content.FindAllById<TextRendererSceneObject>("Line1Txt");
            _okBtnBtnName = _okBtn.FindAllById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
