/*
 * Renders one row of a friends leaderboard inside a scroll list: the avatar loaded from the web
 * over a placeholder icon, the name, the level, a highlight for the current user and a place
 * badge. InitializeComponents finds the child scene objects by id, the constructor then attaches
 * the web image control to the avatar slot, and SetData refills the row from a
 * LeaderboardListItemModel each time it is bound. Visual changes such as the badge style and the
 * highlight are made by sending named events to a child's state machine, not by toggling objects
 * directly.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Graphics;
using Evtero.Scene.V2;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;
using BRITEVEX.Shared.Utils;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
    [SceneResource("Popups/Gift/scene.Friends.Leader.Item.object", ScreenConstructor.GlobalScene)]
    public class LeadersListItem : ScrollSceneItem, IDataView<LeaderboardListItemModel>
    {
        /// <summary>
        /// Элемент, использующийся в скролбаре
        /// </summary>
        public LeadersListItem(SceneObject sceneObject, WebImageLoader webImageLoader, IHierarchicContentManager contentManager)
            : base(sceneObject, contentManager)
        {
            //создаем эффект маски и свечения
            var defaultEffect = MvcUtils.CreateMaskAndGlowEffect(ContentManager, sceneObject.Game);

            // Avatar images are drawn with the mask and glow effect built just above.
            _webImageControl = new WebImageSceneObject(sceneObject.Game, webImageLoader, true) {Effect = defaultEffect};

            // _userAva must already be set here, so InitializeComponents has to have run before
            // this constructor body; otherwise this line throws on null.
            _userAva.AddChild(_webImageControl);

            // Each finished load, successful or not, updates the placeholder through
            // WebImageControlOnLoaded.
            _webImageControl.Loaded += WebImageControlOnLoaded;
        }

        /// <summary>
        /// The placeholder stays visible only when the avatar failed to load, so a failed load
        /// still leaves something in the slot.
        /// </summary>
        private void WebImageControlOnLoaded(bool isSuccess)
        {
            //прячем/убираем "заглушку" - зависит от того, загрузилась ли фотка
            _defaultIcon.Hidden = isSuccess;
        }

        public void SetData(LeaderboardListItemModel model, int tag)
        {
            // показываем иконку по-умолчанию
            _defaultIcon.Hidden = false;
            // Setting a new URL starts a fresh load, and the Loaded handler hides the placeholder
            // shown just above if that load succeeds; the avatar is requested at the slot's own
            // size.
            _webImageControl.Url = model.GetAvatarUri(_userAva.Size);
            _nameText.SetTrimmedText(model.FirstName);
           
            // For example, a model with Level 12 shows "Level 12".
            _levelText.Text = "Level " + model.Level;

            // Only the current user's row gets the selection background; the else branch hides it
            // so a rebound row does not keep an old highlight.
            if (model.IsMe)
            {
                SelectionBg_ShowElement();
            }
            else
            {
                SelectionBg_HideElement();
            }
            // Places 1 to 3 switch the badge to a dedicated state; any other value, including 0 or
            // a negative number, falls to the plain number text.
            switch (model.Place)
            {
                case 1:
                    {
                        PlaceNumber_ShowFirstPlace();
                        break;
                    }
                case 2:
                    {
                        PlaceNumber_ShowSecondPlace();
                        break;
                    }
                case 3:
                    {
                        PlaceNumber_ShowThirdPlace();
                        break;
                    }
                default:
                    {
                        PlaceNumber_ShowPlaceNumberText();
                        // The text is set after the state event, so place 7 shows "7.".
                        _placeNumberText.Text = model.Place.ToString() + ".";
                        break;
                    }
            }
        }

        #region EventsSendingToStateMachine

        /// <summary>
        /// Each method in this region sends one event, named by a string, to the state machine of a
        /// single child object, and that name selects the state change.
        /// </summary>
        public void PlaceNumber_ShowThirdPlace()
        {
            _placeNumber.StateMachine.SendEvent(new ParamEvent<string>("ShowThirdPlace"));
        }

        public void PlaceNumber_ShowFirstPlace()
        {
            _placeNumber.StateMachine.SendEvent(new ParamEvent<string>("ShowFirstPlace"));
        }

        public void PlaceNumber_ShowAnotherPlace()
        {
            _placeNumber.StateMachine.SendEvent(new ParamEvent<string>("ShowAnotherPlace"));
        }

        public void PlaceNumber_ShowPlaceNumberText()
        {
            _placeNumber.StateMachine.SendEvent(new ParamEvent<string>("ShowPlaceNumberText"));
        }

        public void PlaceNumber_ShowSecondPlace()
        {
            _placeNumber.StateMachine.SendEvent(new ParamEvent<string>("ShowSecondPlace"));
        }

        public void DefaultIcon_ShowWomanIcon()
        {
            _defaultIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowWomanIcon"));
        }

        public void DefaultIcon_ShowManIcon()
        {
            _defaultIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowManIcon"));
        }

        public void SelectionBg_ShowElement()
        {
            _selectionBg.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }

        public void SelectionBg_HideElement()
        {
            _selectionBg.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }

        #endregion // EventsSendingToStateMachine

        /// <summary>
        /// NumberText and PlaceNumberText are searched under _placeNumber, and DefaultIcon under
        /// _userAva, so those parents must be found first; the base implementation runs only after
        /// all fields are set.
        /// </summary>
        protected override void InitializeComponents()
        {
            _textWidthHelper = _sceneObject.FindById<SceneObject>("TextWidthHelper");
            _nameText = _sceneObject.FindById<TtfTextSceneObject>("NameText");
            _levelText = _sceneObject.FindById<TextRendererSceneObject>("LevelText");
            _placeNumber = _sceneObject.FindById<SceneObject>("PlaceNumber");
            _userAva = _sceneObject.FindById<SceneObject>("UserAva");
            _selectionBg = _sceneObject.FindById<SceneObject>("SelectionBg");
            _numberText = _placeNumber.FindById<TextRendererSceneObject>("NumberText");
            _placeNumberText = _placeNumber.FindById<TextRendererSceneObject>("PlaceNumberText");
            _defaultIcon = _userAva.FindById<SceneObject>("DefaultIcon");

            base.InitializeComponents();
        }

        #region Fields

        /// <summary>
        /// Created in the constructor, unlike the fields below, which InitializeComponents fills.
        /// </summary>
        private readonly WebImageSceneObject _webImageControl;
        private SceneObject _textWidthHelper;
        private TtfTextSceneObject _nameText;
        private TextRendererSceneObject _levelText;
        private SceneObject _placeNumber;
        private SceneObject _userAva;
        private SceneObject _selectionBg;
        private TextRendererSceneObject _numberText;
        private TextRendererSceneObject _placeNumberText;
        private SceneObject _defaultIcon;

        #endregion // Fields
    }
}
