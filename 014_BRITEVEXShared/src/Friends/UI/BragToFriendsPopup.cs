/*
 * Brag-to-friends popup. It finds its scene objects by id, labels the next button, and forwards
 * next clicks through OnNextClick. Closing on next and any result are left to subscribers. The
 * close button is wired through the base class, and the constructor body uses fields that
 * InitializeComponents must already have set.
 */
using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using System.Collections.Generic;
using Evtero;
using DynamicConfig;

namespace BRITEVEX.Shared.Friends.UI
{
    [SceneResource("Popups/SlotPopups/sceneBragToFriends@.object", ScreenConstructor.ManualOnly)]
    public class BragToFriendsPopup : Popup<Unit>
    {
        /// <summary>
        /// Starts with an empty handler, so the button lambda can raise it with no subscribers.
        /// </summary>
        public event Action OnNextClick = () => { };

        //// ATTRIBUTE_SCENE_OBJECTS
        private TextRendererSceneObject _line3Txt;
        private TextRendererSceneObject _line2Txt;
        private Button _nextBtn;
        private Button _closeBtn;
        private IReadOnlyCollection<TextRendererSceneObject> _titleTxt;
        private TextRendererSceneObject _btnName;

        //// ATTRIBUTE_COMMAND_BINDERS

        //// ATTRIBUTE_UI_BINDERS
        
        public BragToFriendsPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            _btnName.Text = "NEXT";
            // Unlike the email popup, next does not close this popup, so subscribers decide what
            // happens.
            _nextBtn.Clicked += () => { OnNextClick(); };
        }

        protected override void InitializeComponents()
        {
            _line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
            _nextBtn = _sceneObject.FindById<Button>("NextBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // Uses FindAllById, so every object with the TitleTxt id is collected, not just one.
            _titleTxt = _sceneObject.FindAllById<TextRendererSceneObject>("TitleTxt");
            _btnName = _nextBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }
    }
}
