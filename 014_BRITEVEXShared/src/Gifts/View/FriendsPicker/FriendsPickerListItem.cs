/*
 * Renders one friend row in a picker list: a web avatar with a mask and glow effect, the first and
 * last names, a selection checkbox, and a tooltip shown when the model is over a limit. SetData
 * binds a FriendsPickerListModel and can be called again to rebind the row. Checkbox clicks flow
 * back to the bound model through FireChecked. The other children are found by id in
 * InitializeComponents, which must have run before the constructor uses them.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Graphics;
using Evtero.MVC;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;

using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Utils;

namespace BRITEVEX.Shared.Gifts.View.FriendsPicker
{
    [SceneResource("Popups/sceneFriendPickerItem.object")]
    public class FriendsPickerListItem : ScrollSceneItem, IDataView<FriendsPickerListModel>
    {
        /// <summary>
        /// Created once in the constructor as a child of _userAva. Only its Url changes when the
        /// row is rebound.
        /// </summary>
        private readonly WebImageSceneObject _webImageControl;
        private FriendsPickerListModel _data;
        private SceneObject _tooltip;
        private SceneObject _textWidthHelper;
        private CheckBox _addFriendCheckbox;
        private SceneObject _userAva;
        private TtfTextSceneObject _nameText1;
        private TtfTextSceneObject _nameText2;
        private MultilineTextRendererSceneObject _tooltipTxt;
        private SceneObject _defaultIcon;

        public FriendsPickerListItem(
            SceneObject sceneObject,
            WebImageLoader webImageLoader,
            IHierarchicContentManager contentManager)
            : base(sceneObject, contentManager)
        {
            var maskEffect = MvcUtils.CreateMaskAndGlowEffect(ContentManager, sceneObject.Game);

            _webImageControl = new WebImageSceneObject(sceneObject.Game, webImageLoader, true);
            _webImageControl.Effect = maskEffect;
            _webImageControl.Loaded += WebImageControlOnLoaded;
            _userAva.AddChild(_webImageControl);

            _nameText1.Text = string.Empty;
            _nameText2.Text = string.Empty;

            _addFriendCheckbox.Clicked += OnCheckboxClicked;
        }

        /// <summary>
        /// Runs when the avatar finishes loading. A successful load hides the placeholder icon, and
        /// a failed load leaves it visible.
        /// </summary>
        private void WebImageControlOnLoaded(bool isSuccess)
        {
            _defaultIcon.Hidden = isSuccess;
        }

        private void OnCheckboxClicked()
        {
            // Passes the checkbox's new Down state to the bound model. SetData must have run
            // first, because _data stays null until then.
            _data.FireChecked(_addFriendCheckbox.Down);
        }

        public void SetData(FriendsPickerListModel model, int tag)
        {
            _data = model;

            // This comparison has to happen before Url is reassigned below. Afterwards the URLs
            // would always match. If the row now shows a different avatar, or no image has loaded
            // yet, the placeholder stays visible until the Loaded handler hides it.
            if (model.GetAvatarUri(_userAva.Size) != _webImageControl.Url || _webImageControl.SpriteFrameSheetReference == null)
            {
                _defaultIcon.Hidden = false;
            }

            if (model.IsOverLimit)
            {
                Tooltip_ShowElement();
            }
            else
            {
                Tooltip_HideElement();
            }

            // The checked state and both names are overwritten on every bind, so nothing from a
            // previous model remains in them.
            _addFriendCheckbox.Down = model.IsChecked;
            _webImageControl.Url = model.GetAvatarUri(_userAva.Size);

            _nameText1.SetTrimmedText(model.FirstName, 0);
            _nameText2.SetTrimmedText(model.LastName, 0);
        }

        public void Tooltip_ShowElement()
        {
            _tooltip.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }

        public void Tooltip_HideElement()
        {
            _tooltip.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }

        public void DefaultIcon_ShowWomanIcon()
        {
            _defaultIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowWomanIcon"));
        }

        public void DefaultIcon_ShowManIcon()
        {
            _defaultIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowManIcon"));
        }

        protected override void InitializeComponents()
        {
            _tooltip = _sceneObject.FindById<SceneObject>("Tooltip");
            _textWidthHelper = _sceneObject.FindById<SceneObject>("TextWidthHelper");
            _addFriendCheckbox = _sceneObject.FindById<CheckBox>("AddFriendCheckbox");
            _userAva = _sceneObject.FindById<SceneObject>("UserAva");
            _nameText1 = _sceneObject.FindById<TtfTextSceneObject>("NameText1");
            _nameText2 = _sceneObject.FindById<TtfTextSceneObject>("NameText2");
            _tooltipTxt = _tooltip.FindById<MultilineTextRendererSceneObject>("TooltipTxt");
            _defaultIcon = _userAva.FindById<SceneObject>("DefaultIcon");

            base.InitializeComponents();
        }
    }
}
