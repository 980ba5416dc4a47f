/*
 * Adapts one FriendsPickerItem scene object into a reusable list cell for a
 * FriendsPickerListModel. The constructor attaches an avatar image control. It routes checkbox and
 * send-button clicks to whichever model SetData last stored, so SetData has to run before those
 * clicks are handled. SetData redraws every per-row visual from the model, which lets the table
 * reuse one wrapper for different friends.
 */
using System;
using System.Collections.Generic;

using Evtero;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.MVC;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Ext;
using SF.Common.Network;
using SF.Common.UI.ModelView;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Utils;
using SF.Common.UI.Controls;

namespace UI.Common
{
    public class FriendsPickerItemWrapper : IDataView<FriendsPickerListModel>, IScrollItem
    {
        private readonly FriendsPickerItem _friendsPickerItem;
        private FriendsPickerListModel _data;
        private readonly WebImageSceneObject _webImageControl;

        public FriendsPickerItemWrapper(FriendsPickerItem friendsPickerItem, WebImageLoader webImageLoader)
        {
            _friendsPickerItem = friendsPickerItem;

            // The avatar image is drawn with a mask-and-glow effect and placed inside UserAva. Its
            // Loaded event switches UserAva between its user and default states.
            Effect maskAndGlowEffect = MvcUtils.CreateMaskAndGlowEffect(friendsPickerItem.ContentManager, friendsPickerItem.Game);

            _webImageControl = new WebImageSceneObject(friendsPickerItem.Game, webImageLoader, true);
            _webImageControl.Effect = maskAndGlowEffect;
            _webImageControl.Loaded += WebImageControlOnLoaded;
            _friendsPickerItem.UserAva.AddChild(_webImageControl);

            _friendsPickerItem.AddFriendCheckbox.Clicked += OnCheckboxClicked;
            _friendsPickerItem.SendBtn.Clicked += OnSendClicked;
        }

        private void OnSendClicked()
        {
            _data.FireSendInvite();
        }

        private void OnCheckboxClicked()
        {
            // Down is read after the click, so the model receives the toggled state; the popup's
            // OnChecked may refuse it and re-render the row.
            _data.FireChecked(_friendsPickerItem.AddFriendCheckbox.Down);
        }

        private void WebImageControlOnLoaded(bool loaded)
        {
            if (loaded)
            {
                _friendsPickerItem.UserAva_UserAva();
            }
            else
            {
                _friendsPickerItem.UserAva_DefaultAva();
            }
        }

        public void SetData(FriendsPickerListModel model, int tag)
        {
            _data = model;

            // This comparison happens before Url is overwritten below. If the row now shows a
            // different friend, or the image control holds no sprite sheet, the avatar falls back
            // to the default state until WebImageControlOnLoaded reports the new picture. That way
            // a reused cell does not keep showing the previous friend's image.
            if (model.GetAvatarUri(_friendsPickerItem.UserAva.Size) != _webImageControl.Url || _webImageControl.SpriteFrameSheetReference == null)
            {
                _friendsPickerItem.UserAva_DefaultAva();
            }

            if (model.IsOverLimit)
            {
                _friendsPickerItem.Info_Show();
            }
            else
            {
                _friendsPickerItem.Info_Hide();
            }

            // Set from the model on every SetData, which also reverts a tick the model did not
            // accept.
            _friendsPickerItem.AddFriendCheckbox.Down = model.IsChecked;
            _webImageControl.Url = model.GetAvatarUri(_friendsPickerItem.UserAva.Size);
            _friendsPickerItem.NameText.SetTrimmedText(String.Format("{0} {1}", model.FirstName, model.LastName));

            // Odd is assigned by the popup's CreateDataModel by row index, so backgrounds
            // alternate down the list.
            if (model.Odd)
            {
                _friendsPickerItem.Bg_Odd();
            }
            else
            {
                _friendsPickerItem.Bg_Even();
            }
        }

        public void Dispose()
        {
            _friendsPickerItem.Dispose();
        }

        public IReadOnlyList<GameComponent> Views
        {
            // Builds a new one-element list on each read.
            get { return new List<SceneObject>{ _friendsPickerItem }; }
        }

        public Size ItemSize
        {
            get { return _friendsPickerItem.Size; }
        }
    }
}
