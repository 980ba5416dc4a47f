/*
 * Invite-your-friends popup. It finds its text and button objects by id, labels the next button,
 * and raises OnNextClick when next is clicked, leaving closing and results to subscribers. The
 * close button goes through the base class's HandleCloseButton, and the constructor relies on the
 * lookups in InitializeComponents having already run.
 */
using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero;
using DynamicConfig;

namespace BRITEVEX.Shared.Friends.UI
{
    [SceneResource("Popups/sceneInviteYourFriends@.object", ScreenConstructor.ManualOnly)]
    public class InviteYourFriendsPopup : Popup<Unit>
    {
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event Action OnNextClick = () => { };

        //// ATTRIBUTE_SCENE_OBJECTS
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _line3Txt;
        private TextRendererSceneObject _line2Txt;
        private TextRendererSceneObject _titleTxt;
        private Button _nextBtn;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        //// ATTRIBUTE_COMMAND_BINDERS

        //// ATTRIBUTE_UI_BINDERS
        
        public InviteYourFriendsPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            _btnName.Text = "NEXT";
            // Next does not close the popup, so a subscriber such as a permission controller has
            // to act on it.
            _nextBtn.Clicked += () => { OnNextClick(); };
        }

        protected override void InitializeComponents()
        {
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _nextBtn = _sceneObject.FindById<Button>("NextBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // Looked up under the next button rather than the root, so it finds that button's
            // label.
            _btnName = _nextBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }
    }
}
