/*
 * Builds and drives a coin-store popup with six fixed purchase buttons, each shown through text
 * widgets and per-button state machines found by id in a scene tree. InitializeComponents resolves
 * every widget into a field and creates the data model, so it has to run before Initialize, which
 * reads those fields. Initialize pairs each button slot with one purchase option, fills its texts,
 * and sends state-machine events that pick which parts of the button show; it also sets the
 * loyalty-tier header and may replace the default background with a downloaded image. A click on a
 * filled slot raises BuyCoinsClicked with that slot's option, and the many Modes_ methods each
 * send one fixed event string to one state machine.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Core;
using SOLMETOR.Core.Extensions;
using SOLMETOR.Resources.Core;
using SF.Common.Network;
using SF.Common.Utils;
using SF.Common.UI;
using SF.Common.UI.Controls;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Server;
using BRITEVEX.Shared.UI;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.UI;

namespace Ext.Popups.PaymentPage
{
	/// <summary>
	/// Binds the class to its scene resource, so the widget ids looked up in InitializeComponents
	/// must exist in that scene.
	/// </summary>
	[SceneResource("Ext/Popups/PaymentPage/sceneBuyCoinsPopup@.object", ScreenConstructor.Method0)]
	public class BuyCoinsPopup : UIControl, IBuyCoinsPopup
	{
		/// <summary>
		/// Groups the widgets of one purchase button with the option shown on it, so the fill loop
		/// in Initialize can treat all six buttons the same way.
		/// </summary>
		internal class OptionLine
		{
			public Button Button;
			public TextRendererSceneObject Amount;
			public TextRendererSceneObject Discount;
			public TextRendererSceneObject InvalidAmount;
			public TextRendererSceneObject InvalidAmountStripe;
			public TextRendererSceneObject Total;
			public TextRendererSceneObject Price;
			public Option<string> Option;
			public string TRSPoints;
		}

		/// <summary>
		/// Keyed by slot number 0 to 5, matching the number in each button's id; Initialize
		/// replaces it with a new dictionary on every call.
		/// </summary>
		private Dictionary<int, OptionLine> _optionLines;
		private int _selectedIndex;
		/// <summary>
		/// Created as the last step of Initialize, so GetPopup returns null until an Initialize
		/// call has run to its end.
		/// </summary>
		private PopupContract<Evtero.Unit> _popup;
		/// <summary>
		/// Created in Initialize, but it only enters the scene tree if TrySetCustomBackground loads
		/// its image.
		/// </summary>
		private WebImageSceneObject _customBackground;

		public async Task Initialize(
			List<Option<string>> options,
			double multiplier,
			int userLevel,
			string backgroundUrl,
			LoyaltyStatus loyaltyStatus,
			 bool isTrsOn,
			bool isTrsBoosted,
			WebImageLoader webImageLoader)
		{
			// The six slot entries below read widget fields set by InitializeComponents; if that
			// had not run, each entry would hold nulls and the fill loop would throw on the first
			// text assignment.
			_optionLines = new Dictionary<int, OptionLine>();
			_customBackground = new WebImageSceneObject(Game, webImageLoader, true);
			// Percent-label color for each slot, indexed by the same slot number; it has six
			// entries to match the six slots, so ribbons[i] stays in range inside the loop. It is
			// read only for options on promotion.
			var ribbons = new[]
			{
				RibbonTextColorType.Pink, RibbonTextColorType.White, RibbonTextColorType.Pink,
				RibbonTextColorType.White, RibbonTextColorType.White, RibbonTextColorType.White
			};
			// Each entry leaves Option unset; the fill loop sets it only for slots that receive an
			// option.
			_optionLines.Add(0, new OptionLine
			{
				Button = _buyCoinsBtn0, Amount = _buyCoinsBtn0ModesAmountText, InvalidAmount = _buyCoinsBtn0ModesInvalidAmountText, InvalidAmountStripe = _buyCoinsBtn0ModesInvalidAmountStrikethroughText, Discount = _buyCoinsBtn0ModesPercentText, Total = _buyCoinsBtn0ModesStatusPtsText, Price = _buyCoinsBtn0ModesPriceText,
			});
			_optionLines.Add(1, new OptionLine
			{
				Button = _buyCoinsBtn1, Amount = _buyCoinsBtn1ModesAmountText, InvalidAmount = _buyCoinsBtn1ModesInvalidAmountText, InvalidAmountStripe = _buyCoinsBtn1ModesInvalidAmountStrikethroughText, Discount = _buyCoinsBtn1ModesPercentText, Total = _buyCoinsBtn1ModesStatusPtsText, Price = _buyCoinsBtn1ModesPriceText,
			});
			_optionLines.Add(2, new OptionLine
			{
				Button = _buyCoinsBtn2, Amount = _buyCoinsBtn2ModesAmountText, InvalidAmount = _buyCoinsBtn2ModesInvalidAmountText, InvalidAmountStripe = _buyCoinsBtn2ModesInvalidAmountStrikethroughText,Discount = _buyCoinsBtn2ModesPercentText, Total = _buyCoinsBtn2ModesStatusPtsText, Price = _buyCoinsBtn2ModesPriceText,
			});
			_optionLines.Add(3, new OptionLine
			{
				Button = _buyCoinsBtn3, Amount = _buyCoinsBtn3ModesAmountText, InvalidAmount = _buyCoinsBtn3ModesInvalidAmountText, InvalidAmountStripe = _buyCoinsBtn3ModesInvalidAmountStrikethroughText, Discount = _buyCoinsBtn3ModesPercentText, Total = _buyCoinsBtn3ModesStatusPtsText, Price = _buyCoinsBtn3ModesPriceText,
			});
			_optionLines.Add(4, new OptionLine
			{
				Button = _buyCoinsBtn4, Amount = _buyCoinsBtn4ModesAmountText, InvalidAmount = _buyCoinsBtn4ModesInvalidAmountText, InvalidAmountStripe = _buyCoinsBtn4ModesInvalidAmountStrikethroughText, Discount = _buyCoinsBtn4ModesPercentText, Total = _buyCoinsBtn4ModesStatusPtsText, Price = _buyCoinsBtn4ModesPriceText,
			});
			_optionLines.Add(5, new OptionLine
			{
				Button = _buyCoinsBtn5, Amount = _buyCoinsBtn5ModesAmountText, InvalidAmount = _buyCoinsBtn5ModesInvalidAmountText, InvalidAmountStripe = _buyCoinsBtn5ModesInvalidAmountStrikethroughText, Discount = _buyCoinsBtn5ModesPercentText, Total = _buyCoinsBtn5ModesStatusPtsText, Price = _buyCoinsBtn5ModesPriceText,
			});

			// Stored in the model as a string under its brace-wrapped key, not written to a text
			// widget directly.
			DataModel.Level = userLevel.ToString();

            if (isTrsOn)
            {
                // Turns the multiplier into a whole bonus percent: 1.15 gives 0.1499999... times
                // 100, about 14.99999, which rounds to 15. Math.Round defaults to
                // round-half-to-even, so an exact 12.5 becomes 12.
                DataModel.PercentStatusBonus = Math.Round((multiplier - 1)*100).ToCommaSeparatedString();
                // Sends the loyalty status, converted by ToSolmetorState, to the TRS header so it
                // can select its tier state.
                _tRSMode.PostTrsEvent(new ParamEvent<string>(loyaltyStatus.ToSolmetorState()));
                _boostedLabel.PostStateMachineEvent(isTrsBoosted ? "boosted" : "no_boosted");
            }
            else
            {
                // With TRS off, none of the three steps above runs, so the bonus percent stays
                // unset and only the trs_off event reaches the header.
                Modes_TRSMode_TrsOff();
            }

            // Awaited before the loop, so no button is filled until the image load finishes or
            // fails. The result is ignored; on failure the default background stays.
            var _ = await TrySetCustomBackground(backgroundUrl);
            // At most six slots are filled: with 8 options, options 6 and 7 are ignored; with 4
            // options, slots 4 and 5 keep their scene defaults, get no Option and raise no
            // BuyCoinsClicked.
            for (var i = 0; i < Math.Min(options.Count, _optionLines.Count); i++)
			{
				OptionLine optionLine;
				// Always true for slots 0 to 5 because all six keys were added above.
				if (_optionLines.TryGetValue(i, out optionLine))
				{
					var option = options[i];
					optionLine.Option = option;
					// A tolerance test rather than a comparison with zero, so tiny float
					// remainders do not count as a discount; negative discounts do count, because
					// of Math.Abs.
					var promotion = Math.Abs(option.discountPercentage) > 0.00001f;
					optionLine.Amount.Text = option.quantity.ToCommaSeparatedString();
					// Without a promotion the percent text is cleared, so old text from the scene
					// does not show.
					optionLine.Discount.Text = !promotion ? "" : option.discountPercentage.ToCommaSeparatedString();
					// The struck-through figure is the basic coin count scaled by the same
					// multiplier: 1000 basic coins at 1.5 show 1,500 in place of a comma-grouped
					// quantity.
					optionLine.InvalidAmount.Text = (option.basicCoins * multiplier).ToCommaSeparatedString();
					optionLine.InvalidAmount.StripeText(optionLine.InvalidAmountStripe);
					// Two fixed decimals with a dot in every culture: 4.99 shows "4.99" and 10
					// shows "10.00".
					optionLine.Price.Text = option.cost.ToString("F2", CultureInfo.InvariantCulture);
					// Same child object that InitializeComponents stored as _buyCoinsBtnNModes,
					// found here again by id through the button.
					var modes = optionLine.Button.FindById<SceneObject>("Modes");
				    if (isTrsOn)
				    {
                        // Status points text is filled only while TRS is on; with TRS off the
                        // Total text keeps whatever the scene holds.
                        optionLine.Total.Text = option.srPoints.ToCommaSeparatedString();
                        modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
                    }
                    else
                    {
                        // With TRS off the credits part is hidden rather than put in its
                        // without-credits state.
                        modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));    
                    }
					
					// A promotion uses the slot's ribbon color, for example slot 0 sends
					// show_percent_pink; a slot without a promotion sends show_percent_white.
					// Since ribbons holds only Pink and White, percent_hide0 is not sent from
					// here.
					modes.StateMachine.SendEvent(new ParamEvent<string>(TypeToParam(promotion ? ribbons[i] : RibbonTextColorType.White)));

					if (promotion)
					{
						// Only promotions switch to invalid_amount; no opposite event is sent
						// otherwise, so a slot without a promotion keeps the state it starts in.
						modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
					}
					// option is declared inside the loop, so each handler captures its own slot's
					// option. This runs alongside the handler added in InitializeComponents, so
					// one click both raises BuyCoinsClicked and calls the matching
					// BuycoinsNCommand if set.
					optionLine.Button.Clicked += () => BuyCoinsClicked(option);
				}
			}
            // Done last, so a caller that awaits Initialize and then calls GetPopup gets a ready
            // popup.
            _popup = new PopupContract<Evtero.Unit>(this);
		}

        /// <summary>
        /// Returns false at once for a null or empty url; otherwise returns whether the image
        /// loaded. On success the scene edit is handed to the game-thread environment through
        /// Marshal, so success can be returned before the swap has been applied.
        /// </summary>
        private async Task<bool> TrySetCustomBackground(string backgroundUrl)
        {
            if (string.IsNullOrEmpty(backgroundUrl)) return false;
            var success = await _customBackground.LoadImageAsync(backgroundUrl);
            if (success)
            {
                _sceneObject.Game.Platform.GameThreadEnvironment.Marshal(() =>
                {
                    (_backgroundDefault)?.ExtractedFromParent();
                    _backgroundDefault?.Dispose();
                    _backgroundDefault = null;
                    // The downloaded image becomes a child of the Background node, in the place
                    // the default background held.
                    _background.AddChild(_customBackground);
                });
            }
            return success;
        }

		/// <summary>
		/// Maps a ribbon color to the event string for a button's Modes state machine; any value
		/// other than Pink and White falls back to percent_hide0.
		/// </summary>
		private string TypeToParam(RibbonTextColorType type)
		{
			switch (type)
			{
				case RibbonTextColorType.Pink:
					return "show_percent_pink";
				case RibbonTextColorType.White:
					return "show_percent_white";
				default:
					return "percent_hide0";
			}
		}
		/// <summary>
		/// Returns null until Initialize has created the contract.
		/// </summary>
		public Popup<Evtero.Unit> GetPopup()
		{
			return _popup;
		}

		/// <summary>
		/// async void, so the caller gets control back at the await and cannot wait for the end;
		/// the popup returns to default only after the wait on GameTimer, paced by FramePulse, has
		/// passed.
		/// </summary>
		public async void PlayCollectAnimation()
		{
			Modes_CoinsAnimation();
			await GameTimer.Wait(5000, FramePulse);
			Modes_Default();
		}

		/// <summary>
		/// Starts with an empty handler, so raising it from a button click does not fail when no
		/// one has subscribed.
		/// </summary>
		public event Action<Option<string>> BuyCoinsClicked = (a) => { };

		/// <summary>
		/// Only passes the scene root and content manager to the base; the widgets are resolved
		/// later, in InitializeComponents.
		/// </summary>
		public BuyCoinsPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
		}

		/// <summary>
		/// Resolves widgets by id along the scene tree: Modes holds Background, BackgroundDefault,
		/// TRSMode, the six buttons and CloseBtn; the header texts sit under TRSMode, and each
		/// button has its own Modes child holding its texts. Each lookup depends on its parent
		/// having been resolved first.
		/// </summary>
		protected override void InitializeComponents()
		{
			_modes = _sceneObject.FindById<SceneObject>("Modes");
			_background = _modes.FindById<SceneObject>("Background");
			_backgroundDefault = _modes.FindById<SceneObject>("BackgroundDefault");
			_tRSMode = _modes.FindById<SceneObject>("TRSMode");
			_buyCoinsBtn0 = _modes.FindById<Button>("BuyCoinsBtn0");
			// Each button forwards its click to the matching public command; the null check means
			// an unset command simply ignores the click.
			_buyCoinsBtn0.Clicked += () =>
			{
				if (Buycoins0Command != null)
				{
					Buycoins0Command();
				}
			};
			_buyCoinsBtn1 = _modes.FindById<Button>("BuyCoinsBtn1");
			_buyCoinsBtn1.Clicked += () =>
			{
				if (Buycoins1Command != null)
				{
					Buycoins1Command();
				}
			};
			_buyCoinsBtn2 = _modes.FindById<Button>("BuyCoinsBtn2");
			_buyCoinsBtn2.Clicked += () =>
			{
				if (Buycoins2Command != null)
				{
					Buycoins2Command();
				}
			};
			_buyCoinsBtn3 = _modes.FindById<Button>("BuyCoinsBtn3");
			_buyCoinsBtn3.Clicked += () =>
			{
				if (Buycoins3Command != null)
				{
					Buycoins3Command();
				}
			};
			_buyCoinsBtn4 = _modes.FindById<Button>("BuyCoinsBtn4");
			_buyCoinsBtn4.Clicked += () =>
			{
				if (Buycoins4Command != null)
				{
					Buycoins4Command();
				}
			};
			_buyCoinsBtn5 = _modes.FindById<Button>("BuyCoinsBtn5");
			_buyCoinsBtn5.Clicked += () =>
			{
				if (Buycoins5Command != null)
				{
					Buycoins5Command();
				}
			};
			_closeBtn = _modes.FindById<Button>("CloseBtn");
			// Same forwarding for the close button, through CloseCommand.
			_closeBtn.Clicked += () =>
			{
				if (CloseCommand != null)
				{
					CloseCommand();
				}
			};
			// Lives under BackgroundDefault, which TrySetCustomBackground disposes once a custom
			// image loads, so after that this field refers to a disposed object.
			_bgSpr = _backgroundDefault.FindById<SpriteSceneObject>("BgSpr");
			_coinStoreText = _tRSMode.FindById<BitmapTextSceneObject>("CoinStoreText");
			_levelText = _tRSMode.FindById<BitmapTextSceneObject>("LevelText");
			_percentStatusBonusText = _tRSMode.FindById<BitmapTextSceneObject>("PercentStatusBonusText");
			_statusNameText = _tRSMode.FindById<BitmapTextSceneObject>("StatusNameText");
			_tRSLogo = _tRSMode.FindById<SpriteSceneObject>("TRSLogo");
			_vipLabel = _tRSMode.FindById<SceneObject>("VipLabel");
			_divider = _tRSMode.FindById<SpriteSceneObject>("Divider");
			_benefitText = _tRSMode.FindById<BitmapTextSceneObject>("BenefitText");
			_lastText = _tRSMode.FindById<BitmapTextSceneObject>("LastText");
			_boostedLabel = _tRSMode.FindById<SceneObject>("BoostedLabel");
			// Per-button state machines that the Modes_BuyCoinsBtnN_Modes_ methods below send
			// events to.
			_buyCoinsBtn0Modes = _buyCoinsBtn0.FindById<SceneObject>("Modes");
			_buyCoinsBtn1Modes = _buyCoinsBtn1.FindById<SceneObject>("Modes");
			_buyCoinsBtn2Modes = _buyCoinsBtn2.FindById<SceneObject>("Modes");
			_buyCoinsBtn3Modes = _buyCoinsBtn3.FindById<SceneObject>("Modes");
			_buyCoinsBtn4Modes = _buyCoinsBtn4.FindById<SceneObject>("Modes");
			_buyCoinsBtn5Modes = _buyCoinsBtn5.FindById<SceneObject>("Modes");
			_buyCoinsBtn0ModesPriceText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("PriceText");
			_buyCoinsBtn1ModesPriceText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("PriceText");
			_buyCoinsBtn2ModesPriceText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("PriceText");
			_buyCoinsBtn3ModesPriceText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("PriceText");
			_buyCoinsBtn4ModesPriceText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("PriceText");
			_buyCoinsBtn5ModesPriceText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("PriceText");
			// Invalid price and credits texts are resolved here but are not put into OptionLine,
			// so Initialize does not write them.
			_buyCoinsBtn0ModesInvalidPriceText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("InvalidPriceText");
			_buyCoinsBtn1ModesInvalidPriceText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("InvalidPriceText");
			_buyCoinsBtn2ModesInvalidPriceText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("InvalidPriceText");
			_buyCoinsBtn3ModesInvalidPriceText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("InvalidPriceText");
			_buyCoinsBtn4ModesInvalidPriceText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("InvalidPriceText");
			_buyCoinsBtn5ModesInvalidPriceText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("InvalidPriceText");
			_buyCoinsBtn0ModesStatusPtsText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("StatusPtsText");
			_buyCoinsBtn1ModesStatusPtsText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("StatusPtsText");
			_buyCoinsBtn2ModesStatusPtsText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("StatusPtsText");
			_buyCoinsBtn3ModesStatusPtsText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("StatusPtsText");
			_buyCoinsBtn4ModesStatusPtsText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("StatusPtsText");
			_buyCoinsBtn5ModesStatusPtsText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("StatusPtsText");
			_buyCoinsBtn0ModesTRCreditsText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("TRCreditsText");
			_buyCoinsBtn1ModesTRCreditsText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("TRCreditsText");
			_buyCoinsBtn2ModesTRCreditsText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("TRCreditsText");
			_buyCoinsBtn3ModesTRCreditsText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("TRCreditsText");
			_buyCoinsBtn4ModesTRCreditsText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("TRCreditsText");
			_buyCoinsBtn5ModesTRCreditsText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("TRCreditsText");
			_buyCoinsBtn0ModesAmountText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("AmountText");
			_buyCoinsBtn1ModesAmountText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("AmountText");
			_buyCoinsBtn2ModesAmountText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("AmountText");
			_buyCoinsBtn3ModesAmountText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("AmountText");
			_buyCoinsBtn4ModesAmountText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("AmountText");
			_buyCoinsBtn5ModesAmountText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("AmountText");
			_buyCoinsBtn0ModesInvalidAmountText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("InvalidAmountText");
			_buyCoinsBtn1ModesInvalidAmountText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("InvalidAmountText");
			_buyCoinsBtn2ModesInvalidAmountText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("InvalidAmountText");
			_buyCoinsBtn3ModesInvalidAmountText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("InvalidAmountText");
			_buyCoinsBtn4ModesInvalidAmountText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("InvalidAmountText");
			_buyCoinsBtn5ModesInvalidAmountText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("InvalidAmountText");
			_buyCoinsBtn0ModesInvalidAmountStrikethroughText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("InvalidAmountStrikethroughText");
			_buyCoinsBtn1ModesInvalidAmountStrikethroughText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("InvalidAmountStrikethroughText");
			_buyCoinsBtn2ModesInvalidAmountStrikethroughText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("InvalidAmountStrikethroughText");
			_buyCoinsBtn3ModesInvalidAmountStrikethroughText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("InvalidAmountStrikethroughText");
			_buyCoinsBtn4ModesInvalidAmountStrikethroughText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("InvalidAmountStrikethroughText");
			_buyCoinsBtn5ModesInvalidAmountStrikethroughText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("InvalidAmountStrikethroughText");
			_buyCoinsBtn0ModesPercentText = _buyCoinsBtn0Modes.FindById<BitmapTextSceneObject>("PercentText");
			_buyCoinsBtn1ModesPercentText = _buyCoinsBtn1Modes.FindById<BitmapTextSceneObject>("PercentText");
			_buyCoinsBtn2ModesPercentText = _buyCoinsBtn2Modes.FindById<BitmapTextSceneObject>("PercentText");
			_buyCoinsBtn3ModesPercentText = _buyCoinsBtn3Modes.FindById<BitmapTextSceneObject>("PercentText");
			_buyCoinsBtn4ModesPercentText = _buyCoinsBtn4Modes.FindById<BitmapTextSceneObject>("PercentText");
			_buyCoinsBtn5ModesPercentText = _buyCoinsBtn5Modes.FindById<BitmapTextSceneObject>("PercentText");
			// Created before the base call, so DataModel is set before Initialize writes Level and
			// PercentStatusBonus.
			DataModel = new BuyCoinsPopupModel(this);
			base.InitializeComponents();
		}
		/// <summary>
		/// Sends default to the top-level Modes state machine; PlayCollectAnimation uses it to
		/// leave the coins animation.
		/// </summary>
		public void Modes_Default()
		{
			_modes.StateMachine.SendEvent(new ParamEvent<string>("default"));
		}

		public void Modes_CoinsAnimation()
		{
			_modes.StateMachine.SendEvent(new ParamEvent<string>("coins_animation"));
		}

		/// <summary>
		/// The same state machine that receives trs_off from Initialize when TRS is off; the tier
		/// methods below send one tier name each.
		/// </summary>
		public void Modes_TRSMode_TrsOff()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("trs_off"));
		}

		public void Modes_TRSMode_Bronze()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
		}

		public void Modes_TRSMode_Silver()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
		}

		public void Modes_TRSMode_Gold()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
		}

		public void Modes_TRSMode_Platinum()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
		}

		public void Modes_TRSMode_Diamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
		}

		public void Modes_TRSMode_RoyalDiamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
		}

		public void Modes_TRSMode_BlackDiamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
		}

		/// <summary>
		/// The VIP label has its own state machine with show and hide events, separate from the
		/// tier state.
		/// </summary>
		public void Modes_TRSMode_VipLabel_Hide()
		{
			_vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}

		public void Modes_TRSMode_VipLabel_Show()
		{
			_vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}

		/// <summary>
		/// Same events Initialize posts to the boosted label, depending on isTrsBoosted.
		/// </summary>
		public void Modes_TRSMode_BoostedLabel_NoBoosted()
		{
			_boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
		}

		public void Modes_TRSMode_BoostedLabel_Boosted()
		{
			_boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
		}

		/// <summary>
		/// Up and dis go to the button's own state machine, not to its Modes child, so they change
		/// the button state and not its contents.
		/// </summary>
		public void Modes_BuyCoinsBtn0_Up()
		{
			_buyCoinsBtn0.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_BuyCoinsBtn0_Dis()
		{
			_buyCoinsBtn0.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		/// <summary>
		/// Event strings for a button's Modes child; Initialize sends several of these, such as
		/// show_percent_pink, invalid_amount, without_tr_credits and tr_credits_hide, through a
		/// fresh FindById lookup in place of these methods.
		/// </summary>
		public void Modes_BuyCoinsBtn0_Modes_PercentHide0()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("percent_hide0"));
		}

		public void Modes_BuyCoinsBtn0_Modes_ShowPercentPink()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_pink"));
		}

		public void Modes_BuyCoinsBtn0_Modes_ShowPercentWhite()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_white"));
		}

		public void Modes_BuyCoinsBtn0_Modes_WithoutInvalidAmount()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_amount"));
		}

		public void Modes_BuyCoinsBtn0_Modes_InvalidAmount()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
		}

		public void Modes_BuyCoinsBtn0_Modes_WithoutTrCredits()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
		}

		public void Modes_BuyCoinsBtn0_Modes_TrCredits()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits"));
		}

		public void Modes_BuyCoinsBtn0_Modes_TrCreditsHide()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));
		}

		public void Modes_BuyCoinsBtn0_Modes_WithoutInvalidPrice()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_price"));
		}

		public void Modes_BuyCoinsBtn0_Modes_InvalidPrice()
		{
			_buyCoinsBtn0Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_price"));
		}

		/// <summary>
		/// Buttons 1 to 5 repeat button 0's set of events, each sent to that button's own state
		/// machine or Modes child.
		/// </summary>
		public void Modes_BuyCoinsBtn1_Up()
		{
			_buyCoinsBtn1.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_BuyCoinsBtn1_Dis()
		{
			_buyCoinsBtn1.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Modes_BuyCoinsBtn1_Modes_PercentHide0()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("percent_hide0"));
		}

		public void Modes_BuyCoinsBtn1_Modes_ShowPercentPink()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_pink"));
		}

		public void Modes_BuyCoinsBtn1_Modes_ShowPercentWhite()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_white"));
		}

		public void Modes_BuyCoinsBtn1_Modes_WithoutInvalidAmount()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_amount"));
		}

		public void Modes_BuyCoinsBtn1_Modes_InvalidAmount()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
		}

		public void Modes_BuyCoinsBtn1_Modes_WithoutTrCredits()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
		}

		public void Modes_BuyCoinsBtn1_Modes_TrCredits()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits"));
		}

		public void Modes_BuyCoinsBtn1_Modes_TrCreditsHide()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));
		}

		public void Modes_BuyCoinsBtn1_Modes_WithoutInvalidPrice()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_price"));
		}

		public void Modes_BuyCoinsBtn1_Modes_InvalidPrice()
		{
			_buyCoinsBtn1Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_price"));
		}

		public void Modes_BuyCoinsBtn2_Up()
		{
			_buyCoinsBtn2.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_BuyCoinsBtn2_Dis()
		{
			_buyCoinsBtn2.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Modes_BuyCoinsBtn2_Modes_PercentHide0()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("percent_hide0"));
		}

		public void Modes_BuyCoinsBtn2_Modes_ShowPercentPink()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_pink"));
		}

		public void Modes_BuyCoinsBtn2_Modes_ShowPercentWhite()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_white"));
		}

		public void Modes_BuyCoinsBtn2_Modes_WithoutInvalidAmount()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_amount"));
		}

		public void Modes_BuyCoinsBtn2_Modes_InvalidAmount()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
		}

		public void Modes_BuyCoinsBtn2_Modes_WithoutTrCredits()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
		}

		public void Modes_BuyCoinsBtn2_Modes_TrCredits()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits"));
		}

		public void Modes_BuyCoinsBtn2_Modes_TrCreditsHide()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));
		}

		public void Modes_BuyCoinsBtn2_Modes_WithoutInvalidPrice()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_price"));
		}

		public void Modes_BuyCoinsBtn2_Modes_InvalidPrice()
		{
			_buyCoinsBtn2Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_price"));
		}

		public void Modes_BuyCoinsBtn3_Up()
		{
			_buyCoinsBtn3.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_BuyCoinsBtn3_Dis()
		{
			_buyCoinsBtn3.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Modes_BuyCoinsBtn3_Modes_PercentHide0()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("percent_hide0"));
		}

		public void Modes_BuyCoinsBtn3_Modes_ShowPercentPink()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_pink"));
		}

		public void Modes_BuyCoinsBtn3_Modes_ShowPercentWhite()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_white"));
		}

		public void Modes_BuyCoinsBtn3_Modes_WithoutInvalidAmount()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_amount"));
		}

		public void Modes_BuyCoinsBtn3_Modes_InvalidAmount()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
		}

		public void Modes_BuyCoinsBtn3_Modes_WithoutTrCredits()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
		}

		public void Modes_BuyCoinsBtn3_Modes_TrCredits()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits"));
		}

		public void Modes_BuyCoinsBtn3_Modes_TrCreditsHide()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));
		}

		public void Modes_BuyCoinsBtn3_Modes_WithoutInvalidPrice()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_price"));
		}

		public void Modes_BuyCoinsBtn3_Modes_InvalidPrice()
		{
			_buyCoinsBtn3Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_price"));
		}

		public void Modes_BuyCoinsBtn4_Up()
		{
			_buyCoinsBtn4.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_BuyCoinsBtn4_Dis()
		{
			_buyCoinsBtn4.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Modes_BuyCoinsBtn4_Modes_PercentHide0()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("percent_hide0"));
		}

		public void Modes_BuyCoinsBtn4_Modes_ShowPercentPink()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_pink"));
		}

		public void Modes_BuyCoinsBtn4_Modes_ShowPercentWhite()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_white"));
		}

		public void Modes_BuyCoinsBtn4_Modes_WithoutInvalidAmount()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_amount"));
		}

		public void Modes_BuyCoinsBtn4_Modes_InvalidAmount()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
		}

		public void Modes_BuyCoinsBtn4_Modes_WithoutTrCredits()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
		}

		public void Modes_BuyCoinsBtn4_Modes_TrCredits()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits"));
		}

		public void Modes_BuyCoinsBtn4_Modes_TrCreditsHide()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));
		}

		public void Modes_BuyCoinsBtn4_Modes_WithoutInvalidPrice()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_price"));
		}

		public void Modes_BuyCoinsBtn4_Modes_InvalidPrice()
		{
			_buyCoinsBtn4Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_price"));
		}

		public void Modes_BuyCoinsBtn5_Up()
		{
			_buyCoinsBtn5.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_BuyCoinsBtn5_Dis()
		{
			_buyCoinsBtn5.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Modes_BuyCoinsBtn5_Modes_PercentHide0()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("percent_hide0"));
		}

		public void Modes_BuyCoinsBtn5_Modes_ShowPercentPink()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_pink"));
		}

		public void Modes_BuyCoinsBtn5_Modes_ShowPercentWhite()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("show_percent_white"));
		}

		public void Modes_BuyCoinsBtn5_Modes_WithoutInvalidAmount()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_amount"));
		}

		public void Modes_BuyCoinsBtn5_Modes_InvalidAmount()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_amount"));
		}

		public void Modes_BuyCoinsBtn5_Modes_WithoutTrCredits()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("without_tr_credits"));
		}

		public void Modes_BuyCoinsBtn5_Modes_TrCredits()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits"));
		}

		public void Modes_BuyCoinsBtn5_Modes_TrCreditsHide()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("tr_credits_hide"));
		}

		public void Modes_BuyCoinsBtn5_Modes_WithoutInvalidPrice()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("without_invalid_price"));
		}

		public void Modes_BuyCoinsBtn5_Modes_InvalidPrice()
		{
			_buyCoinsBtn5Modes.StateMachine.SendEvent(new ParamEvent<string>("invalid_price"));
		}

		/// <summary>
		/// Up and dis for the close button's own state machine.
		/// </summary>
		public void Modes_CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Modes_CloseBtn_Dis()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		/// <summary>
		/// Assigned in InitializeComponents; stays null before it runs.
		/// </summary>
		public BuyCoinsPopupModel DataModel;

		/// <summary>
		/// Each is called from the matching button's click handler set up in InitializeComponents;
		/// leaving one null makes that click do nothing beyond BuyCoinsClicked.
		/// </summary>
		public System.Action Buycoins0Command;
		public System.Action Buycoins1Command;
		public System.Action Buycoins2Command;
		public System.Action Buycoins3Command;
		public System.Action Buycoins4Command;
		public System.Action Buycoins5Command;
		public System.Action CloseCommand;

		/// <summary>
		/// All widget fields below are filled only by InitializeComponents.
		/// </summary>
		private SceneObject _modes;
		private SceneObject _background;
		private SceneObject _backgroundDefault;
		private SpriteSceneObject _bgSpr;
		private SceneObject _tRSMode;
		private BitmapTextSceneObject _coinStoreText;
		private BitmapTextSceneObject _levelText;
		private BitmapTextSceneObject _percentStatusBonusText;
		private BitmapTextSceneObject _statusNameText;
		private SpriteSceneObject _tRSLogo;
		private SceneObject _vipLabel;
		private SpriteSceneObject _divider;
		private BitmapTextSceneObject _benefitText;
		private BitmapTextSceneObject _lastText;
		private SceneObject _boostedLabel;
		private Button _buyCoinsBtn0;
		private SceneObject _buyCoinsBtn0Modes;
		private BitmapTextSceneObject _buyCoinsBtn0ModesPriceText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesInvalidPriceText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesStatusPtsText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesTRCreditsText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesAmountText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesInvalidAmountText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesInvalidAmountStrikethroughText;
		private BitmapTextSceneObject _buyCoinsBtn0ModesPercentText;
		private Button _buyCoinsBtn1;
		private SceneObject _buyCoinsBtn1Modes;
		private BitmapTextSceneObject _buyCoinsBtn1ModesPriceText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesInvalidPriceText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesStatusPtsText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesTRCreditsText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesAmountText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesInvalidAmountText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesInvalidAmountStrikethroughText;
		private BitmapTextSceneObject _buyCoinsBtn1ModesPercentText;
		private Button _buyCoinsBtn2;
		private SceneObject _buyCoinsBtn2Modes;
		private BitmapTextSceneObject _buyCoinsBtn2ModesPriceText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesInvalidPriceText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesStatusPtsText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesTRCreditsText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesAmountText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesInvalidAmountText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesInvalidAmountStrikethroughText;
		private BitmapTextSceneObject _buyCoinsBtn2ModesPercentText;
		private Button _buyCoinsBtn3;
		private SceneObject _buyCoinsBtn3Modes;
		private BitmapTextSceneObject _buyCoinsBtn3ModesPriceText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesInvalidPriceText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesStatusPtsText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesTRCreditsText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesAmountText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesInvalidAmountText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesInvalidAmountStrikethroughText;
		private BitmapTextSceneObject _buyCoinsBtn3ModesPercentText;
		private Button _buyCoinsBtn4;
		private SceneObject _buyCoinsBtn4Modes;
		private BitmapTextSceneObject _buyCoinsBtn4ModesPriceText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesInvalidPriceText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesStatusPtsText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesTRCreditsText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesAmountText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesInvalidAmountText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesInvalidAmountStrikethroughText;
		private BitmapTextSceneObject _buyCoinsBtn4ModesPercentText;
		private Button _buyCoinsBtn5;
		private SceneObject _buyCoinsBtn5Modes;
		private BitmapTextSceneObject _buyCoinsBtn5ModesPriceText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesInvalidPriceText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesStatusPtsText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesTRCreditsText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesAmountText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesInvalidAmountText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesInvalidAmountStrikethroughText;
		private BitmapTextSceneObject _buyCoinsBtn5ModesPercentText;
		private Button _closeBtn;

		/// <summary>
		/// Keeps bound values through the base Model's Get and Set, each stored under a fixed
		/// brace-wrapped key.
		/// </summary>
		public class BuyCoinsPopupModel : Model
		{
			/// <summary>
			/// Key used by the Level property; Initialize sets it from the user level as a string.
			/// </summary>
			private static readonly string LevelKey = "{Level}";
			/// <summary>
			/// Key used by PercentStatusBonus, which Initialize sets only while TRS is on.
			/// </summary>
			private static readonly string PercentStatusBonusKey = "{PercentStatusBonus}";

			public BuyCoinsPopupModel(BuyCoinsPopup sceneObject) : base(sceneObject) { }
			public string Level { get { return Get(LevelKey); } set { Set(LevelKey, value); } }
			public string PercentStatusBonus { get { return Get(PercentStatusBonusKey); } set { Set(PercentStatusBonusKey, value); } }
		}
	}
}
