/*
 * Binds four kinds of gift-list models to one CollectListItem row. Each SetData overload first
 * picks a background through SetViewBg and clears both button commands through ResetCommands. It
 * then stores its model in a field, sets the collect and reject button states from the model's
 * state, and fills the name, message and avatar. The button commands are private handlers that
 * read the stored model when clicked and call its FireProcess, so a click acts on the model most
 * recently bound of that kind.
 */
namespace UI.Common
{
	using Evtero;
	using Evtero.Ext;
	using SF.Common.Network;
	using SF.Common.UI.ModelView;
	using SF.Common.UI.Controls;
	using BRITEVEX.Shared.API.Bonus;
	using BRITEVEX.Shared.API.Model.Gifts;
	using BRITEVEX.Shared.API.Model.Lobby;
	using BRITEVEX.Shared.Utils;
	using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;

	public class GiftItemView : ScrollSceneItem,
		IDataView<FriendGiftItemModel>,
		IDataView<LucyGiftModel>,
		IDataView<RewarForUpdateItemModel>,
		IDataView<SystemGiftItemModel>
	{
		/// <summary>
		/// Avatar image control, built once with a mask and glow effect and parented under UserAva;
		/// overloads that show a web avatar only change its Url.
		/// </summary>
		private readonly WebImageSceneObject _webImageControl;

		private FriendGiftItemModel _giftModel;
		private LucyGiftModel _lucyGift;
		private RewarForUpdateItemModel _rewardModel;
		private CollectListItem _view;
		private SystemGiftItemModel _systemGiftModel;

		public GiftItemView(CollectListItem rootSceneObject,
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
			_webImageControl.DrawOrder = -1;
		}

		/// <summary>
		/// These handlers are assigned as view commands and read the model field at click time, so
		/// each acts on the model stored by the latest matching SetData call.
		/// </summary>
		private void LucyCollectBtnOnClicked()
		{
			_lucyGift.FireProcess();
		}

		private void GiftRejectOnClicked()
		{
			_giftModel.FireProcess(GiftButtonRole.Reject);
		}

		private void CollectBtnOnClicked()
		{
			_giftModel.FireProcess(GiftButtonRole.Collect);
		}

		private void PrimaryButtonClicked()
		{
			_giftModel.FireProcess(GiftButtonRole.Primary);
		}

		/// <summary>
		/// Not-collected friend gifts wire the collect button to the Primary role while unsent and
		/// to Collect once sent, and wire reject in both cases. Collected and Rejected gifts only
		/// show the final button and hide reject, keeping the no-op commands from ResetCommands.
		/// Any other state throws NotSupportedException.
		/// </summary>
		public void SetData(FriendGiftItemModel model, int tag)
		{
			this.SetViewBg(model);
			ResetCommands();

			this._view.UserAva_UserAva();

			this._giftModel = model;
			if (_giftModel.CollectedState == FriendGiftCollectState.NotCollected)
			{
				if (_giftModel.SendState == FriendGiftSendState.NotSent)
				{
					this._view.CollectCommand = PrimaryButtonClicked;
					this._view.CollectBtn_Up();
					this._view.RejectBtn_Up();
				}
				else
				{
					this._view.CollectCommand = CollectBtnOnClicked;
					this._view.CollectBtn_Up2();
					this._view.RejectBtn_Up();
				}
				this._view.RejectCommand = GiftRejectOnClicked;
			}
			else if (_giftModel.CollectedState == FriendGiftCollectState.Collected)
			{
				this._view.CollectBtn_Collected();

				this._view.RejectBtn_Hide();
			}
			else if (_giftModel.CollectedState == FriendGiftCollectState.Rejected)
			{
				this._view.CollectBtn_Reject();

				this._view.RejectBtn_Hide();
			}
			else
			{
				throw new System.NotSupportedException();
			}

			this._view.NameText.SetTrimmedText(model.SenderName);

			// LevelText is written only for Coins coupons; other coupon types leave it unchanged.
			var type = model.CouponType;
			if (type == CouponType.Coins)
			{
				this._view.LevelText.Text = string.Format("Sent you {0} Coins", model.CoinsAmount.ToCommaSeparatedString());
			}
			this._webImageControl.Url = model.GetAvatarUri(this._view.UserAva.Size);

		}

		/// <summary>
		/// Empty actions replace both commands so that a handler wired by an earlier SetData call
		/// on this row cannot fire for the new model when the new state wires no command.
		/// </summary>
		private void ResetCommands() {
			this._view.CollectCommand = () => { };
			this._view.RejectCommand = () => { };
		}


		/// <summary>
		/// Highlighted takes precedence over parity: the system, Lucy and update overloads pass
		/// true and get the SolmetorGift background, while friend gifts alternate Odd and Even by
		/// the model's Odd flag.
		/// </summary>
		private void SetViewBg(GiftBgView model, bool highlighted = false) {
			if (highlighted)
			{
				this._view.Bg_SolmetorGift();
			}
			else if (model.Odd)
			{
				this._view.Bg_Odd();
			}
			else {
				this._view.Bg_Even();
			}
		}

		/// <summary>
		/// System gifts keep the reject button hidden; their three collect states map to the same
		/// button styles as friend gifts, and an unknown state throws.
		/// </summary>
		public void SetData(SystemGiftItemModel model, int tag)
		{
			SetViewBg(model, true);
			ResetCommands();
			this._view.UserAva_DefaultAva();
			this._view.RejectBtn_Hide();

			this._systemGiftModel = model;
			if (this._systemGiftModel.CollectedState == FriendGiftCollectState.NotCollected)
			{
				this._view.CollectCommand = () => { this._systemGiftModel.FireProcess(GiftButtonRole.Collect); };
				this._view.RejectCommand = () => { this._systemGiftModel.FireProcess(GiftButtonRole.Reject); };
				this._view.CollectBtn_Up2();
			}
			else if (this._systemGiftModel.CollectedState == FriendGiftCollectState.Collected)
			{
				this._view.CollectBtn_Collected();
			}
			else if (this._systemGiftModel.CollectedState == FriendGiftCollectState.Rejected)
			{
				this._view.CollectBtn_Reject();
			}
			else
			{
				throw new System.NotSupportedException();
			}

			// BountyBountyPrize bonuses fall back to "Promotion Reward" with avatar option 0, and
			// all other bonus types to "Personal Bonus" with option 1. A senderName in BonusInfo
			// replaces either label, and a null BonusInfo uses the fallback.
			if (model.BonusType == BonusType.BountyBountyPrize)
			{
				this._view.NameText.EditedLine.Text = model.BonusInfo?.senderName
					?? "Promotion Reward";

				_view.UserAva_Option0();
			}
			else
			{
				this._view.NameText.EditedLine.Text = model.BonusInfo?.senderName
					?? "Personal Bonus";

				_view.UserAva_Option1();
			}

			// A message template from BonusInfo takes precedence; without one, the text is built
			// from the coin amount.
			this._view.LevelText.EditedLine.Text = model.BonusInfo?.messageTemplate
				?? string.Format("You were awarded with {0} coins", model.CoinsAmount.ToCommaSeparatedString());

			//image
			if (model.BonusInfo?.imageUrl != null)
			{
				// An image URL replaces the option avatar chosen above with the web image.
				this._view.UserAva_UserAva();
				this._webImageControl.Url = model.BonusInfo.imageUrl;
			}
		}

		/// <summary>
		/// Lucy gifts bind the collect command whatever their state; IsCollected only picks the
		/// button style. The sender name is a fixed string.
		/// </summary>
		public void SetData(LucyGiftModel model, int tag)
		{
			SetViewBg(model, true);
			ResetCommands();
			this._lucyGift = model;
			this._view.CollectCommand = LucyCollectBtnOnClicked;
			this._view.RejectBtn_Hide();

			_view.UserAva_DefaultAva();
			if (model.IsCollected)
			{
				this._view.CollectBtn_Collected();
			}
			else
			{
				this._view.CollectBtn_Up2();
			}

			this._view.LevelText.Text = string.Format("Sent you {0} Coins", model.AmountInCoins.ToCommaSeparatedString());

			this._view.NameText.Text = "Vegas Downtown Slots";
		}

		/// <summary>
		/// Awaiting shows the update button, wired to the Reject role through
		/// RewardForUpdateUpdateBtnOnClicked, and Installed wires collect to the Collect role.
		/// Collected only restyles the button and sets no text, and statuses outside these three
		/// change neither the button nor its command.
		/// </summary>
		public void SetData(RewarForUpdateItemModel model, int tag)
		{
			SetViewBg(model, true);
			ResetCommands();
			this._rewardModel = model;
			switch (model.Status)
			{
				case RewardForUpdateStatus.Awaiting:
					this._view.CollectBtn_UprewardForUpdate();
					this._view.CollectCommand = RewardForUpdateUpdateBtnOnClicked;
					this._view.LevelText.Text = string.Format("Get {0} coins after updating to the latest version", _rewardModel.CoinsAmount.ToCommaSeparatedString());
					this._view.NameText.Text = "Update Available";
					break;
				case RewardForUpdateStatus.Installed:
					this._view.CollectBtn_Up2();
					this._view.CollectCommand = RewardForUpdateCollectBtnOnClicked;
					this._view.LevelText.Text = string.Format("Get {0} update reward coins", _rewardModel.CoinsAmount.ToCommaSeparatedString());
					this._view.NameText.Text = "Thanks for updating!";
					break;
				case RewardForUpdateStatus.Collected:
					this._view.CollectBtn_Collected();
					break;
			}
			this._view.RejectBtn_Hide();
			_view.UserAva_RewardForUpdate();
		}

		private void RewardForUpdateCollectBtnOnClicked()
		{
			_rewardModel?.FireProcess(GiftButtonRole.Collect);
		}

		/// <summary>
		/// Reached from the Awaiting state's update button; it forwards GiftButtonRole.Reject to
		/// the stored reward model.
		/// </summary>
		private void RewardForUpdateUpdateBtnOnClicked()
		{
			_rewardModel?.FireProcess(GiftButtonRole.Reject);
		}
	}
}
