/*
 * Binds a FriendsPickerListModel to a SendListItem row in a picker for sending gifts. The
 * constructor wires the free-coins button and the checkbox once, and their handlers read _model at
 * click time, so they report to whichever model SetData stored last. SetData applies the model's
 * flags in a fixed order, with later steps overriding earlier ones: first the sent state, then the
 * row's own-user flag, then the disabled flag.
 */
namespace UI.Common
{
	using System.Globalization;
	using Evtero;
	using Evtero.Ext;
	using Evtero.Graphics;
	using SF.Common.Network;
	using SF.Common.UI.ModelView;
	using SF.Common.UI.Controls;
	using BRITEVEX.Shared.Utils;
	using BRITEVEX.Shared.Gifts.Model;
	using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;

	public class SendListItemView : ScrollSceneItem,
		IDataView<FriendsPickerListModel>
	{
		private readonly WebImageSceneObject _webImageControl;

		private GiftListItemModel _giftModel;
		private LucyGiftModel _lucyGift;
		private SendListItem _view;
		private FriendsPickerListModel _model;

		public SendListItemView(SendListItem rootSceneObject,
									WebImageLoader webImageLoader)
			: base(rootSceneObject, rootSceneObject.ContentManager)
		{
			this._view = rootSceneObject;
			var mask = MvcUtils.CreateMaskAndGlowEffect(rootSceneObject.ContentManager, rootSceneObject.Game);
			_webImageControl = new WebImageSceneObject(rootSceneObject.Game,
					webImageLoader, true)
			{
				Effect = mask,
			};
			_view.UserAva.AddChild(_webImageControl);

			// The button is disabled before FireSendGift runs, so the row stops offering it as
			// soon as it is clicked.
			this._view.FreecoinsCommand += () =>
			{
				this._view.FreeCoinsBtn_Dis();
				this._model.FireSendGift();
			};

			this._view.CheckBox.Clicked += () =>
			{
				// Reports the checkbox's Down state as it stands after the click.
				this._model.FireChecked((this._view.CheckBox.Down));
			};
		}

		public void SetData(FriendsPickerListModel model, int tag)
		{
			this._model = model;

			this._view.Name.SetTrimmedText(string.Format("{0} {1}", model.FirstName, model.LastName));

			this._view.DataModel.Level = model.Level.ToString(System.Globalization.CultureInfo.InvariantCulture);

			if (model.IsAlreadySent)
			{
				this._view.CheckBox.IsTouchable = false;
				this._view.FreeCoinsBtn_Dis();
				this._view.SelectChb_Dis();
			}
			else
			{
				this._view.CheckBox.IsTouchable = true;
				this._view.FreeCoinsBtn_Up();
				this._view.SelectChb_Up();
			}
			_view.CheckBox.Down = model.IsChecked;
			// Place is zero-based: places 0 to 2 get the prize style and display as 1 to 3, while
			// Place 4, for example, shows "5" in the other-place style.
			if (model.Place < 3)
			{
				this._view.Place_PrizePlace();

			}
			else
			{
				this._view.Place_OtherPlace();
			}
			this._view.Place.Text = (model.Place + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

			this._webImageControl.Url = model.GetAvatarUri(this._view.UserAva.Size);

			if (model.IsOverLimit)
			{
				_view.Info_Show();
			}
			else
			{               
				_view.Info_Hide();
			}

			if (model.Odd)
			{
				_view.Bg_Odd();
			}
			else {
				_view.Bg_Even();
			}

			// The user's own row hides the checkbox and coins button and overrides the Odd or Even
			// background chosen above.
			if (model.MySelf)
			{
				this._view.CheckBox.Visible = false;
				this._view.FreeCoinsBtn.Visible = false;
				_view.Bg_SolmetorGift();
			}
			else
			{
				this._view.CheckBox.Visible = true;
				this._view.FreeCoinsBtn.Visible = true;
			}

			// This step runs last, so it overrides the sent-state settings by hiding the coins
			// button and making the checkbox untouchable. On the user's own row the checkbox is
			// already hidden, so its disabled style is skipped.
			if (model.IsDisabled)
			{
				if (!model.MySelf)
				{
					_view.SelectChb_Dis();
				}
				this._view.FreeCoinsBtn.Visible = false;
				this._view.CheckBox.IsTouchable = false;
			}
		}
	}
}
