/*
 * Shows a buy-coins popup with six fixed option rows, each a checkbox plus amount, discount, total
 * and price labels, and reports the chosen option through BuyCoinsClicked. InitializeComponents
 * looks up every widget by id, the constructor then wires the buttons and builds the index-to-row
 * map, and Initialize fills the rows from the option list and the loyalty panel from the user's
 * status. The checkboxes act as one radio group: CheckRadio unpresses the old row, presses the new
 * one and records its index in _selectedIndex, which the buy button reads. A custom background, if
 * one loads, replaces the default one on the game thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.TotalRewardsSocial.UI;

namespace BRITEVEX.Shared.Payments.View
{
	[SceneResource("Popups/PaymentPage/sceneBuyCoinsPopup@.object")]
    public class BuyCoinsPopup : Popup<Unit>, IBuyCoinsPopup
    {
        /// <summary>
        /// Maps row index 0-5 to the widgets of Checkbox1 through Checkbox6; the same index is used
        /// for the options list and for _selectedIndex.
        /// </summary>
        private readonly Dictionary<int, OptionLine> _optionLines;
        
		/// <summary>
		/// Index of the selected row. It starts at 0, so if no option is marked default and the
		/// user clicks nothing, the buy button still reports row 0.
		/// </summary>
		private int _selectedIndex;
        private SpriteSceneObject _spriteBackground;
        private bool _showTierInfo;
        private WebImageSceneObject _customBackground;

        private SceneObject _trsContainer;
        private TextRendererSceneObject _levelNumberTxt;
        private TextRendererSceneObject _labelTxt1;
        private TextRendererSceneObject _labelTxt2;
        private CheckBox _checkbox6;
        private CheckBox _checkbox5;
        private CheckBox _checkbox4;
        private CheckBox _checkbox3;
        private CheckBox _checkbox2;
        private CheckBox _checkbox1;
        private Button _closeBtn;
        private Button _buyCoinsBtn;
        private SceneObject _backgroundDefault;
        private SceneObject _background;
        private TextRendererSceneObject _pointsTxt;
        private TextRendererSceneObject _statusTxt;
        private TextRendererSceneObject _checkbox6PercentText;
        private TextRendererSceneObject _checkbox5PercentText;
        private TextRendererSceneObject _checkbox4PercentText;
        private TextRendererSceneObject _checkbox3PercentText;
        private TextRendererSceneObject _checkbox2PercentText;
        private TextRendererSceneObject _checkbox1PercentText;
        private TextRendererSceneObject _checkbox6CurrencyTxt;
        private TextRendererSceneObject _checkbox5CurrencyTxt;
        private TextRendererSceneObject _checkbox4CurrencyTxt;
        private TextRendererSceneObject _checkbox3CurrencyTxt;
        private TextRendererSceneObject _checkbox2CurrencyTxt;
        private TextRendererSceneObject _checkbox1CurrencyTxt;
        private TextRendererSceneObject _checkbox6PriceText;
        private TextRendererSceneObject _checkbox5PriceText;
        private TextRendererSceneObject _checkbox4PriceText;
        private TextRendererSceneObject _checkbox3PriceText;
        private TextRendererSceneObject _checkbox2PriceText;
        private TextRendererSceneObject _checkbox1PriceText;
        private TextRendererSceneObject _checkbox6TotalText;
        private TextRendererSceneObject _checkbox5TotalText;
        private TextRendererSceneObject _checkbox4TotalText;
        private TextRendererSceneObject _checkbox3TotalText;
        private TextRendererSceneObject _checkbox2TotalText;
        private TextRendererSceneObject _checkbox1TotalText;
        private TextRendererSceneObject _checkbox6AmountText;
        private TextRendererSceneObject _checkbox5AmountText;
        private TextRendererSceneObject _checkbox4AmountText;
        private TextRendererSceneObject _checkbox3AmountText;
        private TextRendererSceneObject _checkbox2AmountText;
        private TextRendererSceneObject _checkbox1AmountText;

        public Popup<Unit> GetPopup()
        {
            return this;
        }
        /// <summary>
        /// Starts with an empty handler, so OnBuyCoinsBtnClicked can raise it without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event Action<Option<string>> BuyCoinsClicked = option => { };

        public void PlayCollectAnimation()
        {
            
        }

        /// <summary>
        /// The body uses the button and checkbox fields at once, and only InitializeComponents
        /// assigns them, so those lookups must already have run when the base constructor returns.
        /// </summary>
        public BuyCoinsPopup(SceneObject rootSceneObject, WebImageLoader webImageLoader, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            _customBackground = new WebImageSceneObject(Game, webImageLoader, true);
            _closeBtn.Clicked += () => DoClose(default(Unit));
            _buyCoinsBtn.Clicked += OnBuyCoinsBtnClicked;
            // Each key pairs a checkbox with the labels found inside it; the currency labels are
            // not part of any row.
            _optionLines = new Dictionary<int, OptionLine>
            {
                {0, new OptionLine() { Radio = _checkbox1, Amount = _checkbox1AmountText, Discount = _checkbox1PercentText, Total = _checkbox1TotalText, Price = _checkbox1PriceText}},
                {1, new OptionLine() { Radio = _checkbox2, Amount = _checkbox2AmountText, Discount = _checkbox2PercentText, Total = _checkbox2TotalText, Price = _checkbox2PriceText}},
                {2, new OptionLine() { Radio = _checkbox3, Amount = _checkbox3AmountText, Discount = _checkbox3PercentText, Total = _checkbox3TotalText, Price = _checkbox3PriceText}},
                {3, new OptionLine() { Radio = _checkbox4, Amount = _checkbox4AmountText, Discount = _checkbox4PercentText, Total = _checkbox4TotalText, Price = _checkbox4PriceText}},
                {4, new OptionLine() { Radio = _checkbox5, Amount = _checkbox5AmountText, Discount = _checkbox5PercentText, Total = _checkbox5TotalText, Price = _checkbox5PriceText}},
                {5, new OptionLine() { Radio = _checkbox6, Amount = _checkbox6AmountText, Discount = _checkbox6PercentText, Total = _checkbox6TotalText, Price = _checkbox6PriceText}}
            };
            
            // Each checkbox passes its own fixed index, which must match the key of its row in
            // _optionLines.
            _checkbox1.Clicked += () => CheckRadioClicked(0);
            _checkbox2.Clicked += () => CheckRadioClicked(1);
            _checkbox3.Clicked += () => CheckRadioClicked(2);
            _checkbox4.Clicked += () => CheckRadioClicked(3);
            _checkbox5.Clicked += () => CheckRadioClicked(4);
            _checkbox6.Clicked += () => CheckRadioClicked(5);
        }

        /// <summary>
        /// Unloads this popup's content manager only on an explicit dispose, then lets the base
        /// class finish its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ContentManager.UnLoad();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The device back button closes the popup the same way the close button does, with a
        /// default Unit result.
        /// </summary>
        protected override void OnBackButton()
        {
            DoClose(default(Unit));
        }

        /// <summary>
        /// Raises BuyCoinsClicked with the option stored on the selected row. Every index 0-5 is a
        /// key, so the lookup fails, and nothing is raised, only for an index outside that range; a
        /// row Initialize did not fill passes its unset Option.
        /// </summary>
        private void OnBuyCoinsBtnClicked()
        {
            OptionLine lineResult;
            if (_optionLines.TryGetValue(_selectedIndex, out lineResult))
            {
                BuyCoinsClicked(lineResult.Option);
            }
        }

        private void CheckRadioClicked(int index)
        {
            CheckRadio(index);
        }

        /// <summary>
        /// Unpresses the previous row before pressing the new one and shows the new row's
        /// status-points text. For example, moving from row 2 to row 4 sets row 2's Down to false,
        /// _selectedIndex to 4 and row 4's Down to true.
        /// </summary>
        private void CheckRadio(int index)
        {
            OptionLine selectedOption;
            if (_optionLines.TryGetValue(_selectedIndex, out selectedOption))
            {
                selectedOption.Radio.Down = false;
            }

            _selectedIndex = index;

            OptionLine radioResult;
            if (_optionLines.TryGetValue(_selectedIndex, out radioResult))
            {
                radioResult.Radio.Down = true;
                _pointsTxt.Text = radioResult.TRSPoints;
            }
        }

        /// <summary>
        /// Fills the popup from the offer data; the rows hold no options until this runs. The
        /// background is awaited last, so the rows and loyalty panel are filled before any image
        /// download.
        /// </summary>
        public async Task Initialize(List<Option<string>> options, double multiplier, int userLevel, string backgroundUrl, LoyaltyStatus loyaltyStatus, bool isTrsOn, bool isTrsBoosted, WebImageLoader webImageLoader)
        {
            _levelNumberTxt.Text = userLevel.ToString();
            // With the loyalty feature on, the panel moves to the state for the user's status and
            // the label reads "<status name> Benefits"; otherwise the panel shows its default
            // state.
            if (isTrsOn)
            {
                _trsContainer.PostStateMachineEvent(loyaltyStatus.ToState());
                _statusTxt.Text = string.Format("{0} Benefits", loyaltyStatus.ToStatusName());
                
            }
            else
            {
                TrsContainer_ShowDefault();
            }

            bool isWelcomgBonusAdded = false;
            // Only as many rows as both the list and the six rows allow are filled: with four
            // options, rows 4 and 5 keep their scene text, and with eight, the last two options
            // are ignored.
            for (int i = 0; i < Math.Min(options.Count, _optionLines.Count); i++)
            {
                OptionLine lineResult;
                if (_optionLines.TryGetValue(i, out lineResult))
                {
                    var option = options[i];
                    lineResult.Option = option;
                    // The coin amount is the base amount scaled by multiplier, for example 2 times
                    // 5000 gives 10000 before comma formatting.
                    lineResult.Amount.Text = (multiplier*option.basicCoins).ToCommaSeparatedString();
                    // A discount within 0.00001 of zero shows as a dash, so 0 gives "-" while 15
                    // gives "15%" after comma formatting.
                    lineResult.Discount.Text = isWelcomgBonusAdded ? string.Empty : Math.Abs(option.discountPercentage) < 0.00001f ? "-" : option.discountPercentage.ToCommaSeparatedString() + "%";
                    lineResult.Total.Text = option.quantity.ToCommaSeparatedString();
                    // The invariant culture keeps a period as the decimal separator on any device,
                    // so a cost of 4.5 renders as "$4.50".
                    lineResult.Price.Text = "$" + option.cost.ToString("F2",CultureInfo.InvariantCulture);
                    // The points text is stored on the row and written to the screen only when
                    // CheckRadio selects that row.
                    lineResult.TRSPoints = "+" + option.srPoints.ToCommaSeparatedString() + " Status Points";
                    // Each call moves the selection, so if several options are marked default, the
                    // last of them in the list ends up selected.
                    if (option.defaultOption)
                    {
                        CheckRadioClicked(i);
                    }
                }
            }

            // The load result is not used; a skipped or failed load leaves the default background
            // in place.
            await TrySetCustomBackground(backgroundUrl);
        }

        /// <summary>
        /// Returns true only when a non-empty URL was given and the image loaded. On success the
        /// default background is removed from the root and the custom image is added under the
        /// Background container.
        /// </summary>
        private async Task<bool> TrySetCustomBackground(string backgroundUrl )
        {
            bool imgLoaded = false;
            if (string.IsNullOrEmpty(backgroundUrl) == false)
            {
                imgLoaded = await _customBackground.LoadImageAsync(backgroundUrl);
                if (imgLoaded)
                {
                    // Marshal swapping 2 scene object
                    Game.Platform.GameThreadEnvironment.Marshal(() =>
                    {
                        _sceneObject.RemoveChild(_backgroundDefault);
                        _background.AddChild(_customBackground);
                    });
                }
            }
            return imgLoaded;
        }

        /// <summary>
        /// Each of these helpers sends one named event to the loyalty panel's state machine.
        /// Initialize picks the state through PostStateMachineEvent with loyaltyStatus.ToState()
        /// and calls only ShowDefault from here.
        /// </summary>
        public void TrsContainer_ShowDiamond()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
        public void TrsContainer_ShowGold()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
        public void TrsContainer_ShowPlatinum()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
        public void TrsContainer_ShowSilver()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
        public void TrsContainer_ShowDefault()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowDefault"));
        }
        public void TrsContainer_ShowRoyalDiamond()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
        public void TrsContainer_ShowBronze()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }

        /// <summary>
        /// Each checkbox contains children with the same ids, such as PercentText, so those are
        /// searched inside that checkbox, not the whole scene. PointsTxt and StatusTxt are searched
        /// inside TrsContainer, so TrsContainer is found first.
        /// </summary>
        protected override void InitializeComponents()
        {
            _trsContainer = _sceneObject.FindById<SceneObject>("TrsContainer");
            _levelNumberTxt = _sceneObject.FindById<TextRendererSceneObject>("LevelNumberTxt");
            _labelTxt1 = _sceneObject.FindById<TextRendererSceneObject>("LabelTxt1");
            _labelTxt2 = _sceneObject.FindById<TextRendererSceneObject>("LabelTxt2");
            _checkbox6 = _sceneObject.FindById<CheckBox>("Checkbox6");
            _checkbox5 = _sceneObject.FindById<CheckBox>("Checkbox5");
            _checkbox4 = _sceneObject.FindById<CheckBox>("Checkbox4");
            _checkbox3 = _sceneObject.FindById<CheckBox>("Checkbox3");
            _checkbox2 = _sceneObject.FindById<CheckBox>("Checkbox2");
            _checkbox1 = _sceneObject.FindById<CheckBox>("Checkbox1");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _buyCoinsBtn = _sceneObject.FindById<Button>("BuyCoinsBtn");
            _backgroundDefault = _sceneObject.FindById<SceneObject>("BackgroundDefault");
            _background = _sceneObject.FindById<SceneObject>("Background");
            _pointsTxt = _trsContainer.FindById<TextRendererSceneObject>("PointsTxt");
            _statusTxt = _trsContainer.FindById<TextRendererSceneObject>("StatusTxt");
            _checkbox6PercentText = _checkbox6.FindById<TextRendererSceneObject>("PercentText");
            _checkbox5PercentText = _checkbox5.FindById<TextRendererSceneObject>("PercentText");
            _checkbox4PercentText = _checkbox4.FindById<TextRendererSceneObject>("PercentText");
            _checkbox3PercentText = _checkbox3.FindById<TextRendererSceneObject>("PercentText");
            _checkbox2PercentText = _checkbox2.FindById<TextRendererSceneObject>("PercentText");
            _checkbox1PercentText = _checkbox1.FindById<TextRendererSceneObject>("PercentText");
            _checkbox6CurrencyTxt = _checkbox6.FindById<TextRendererSceneObject>("CurrencyTxt");
            _checkbox5CurrencyTxt = _checkbox5.FindById<TextRendererSceneObject>("CurrencyTxt");
            _checkbox4CurrencyTxt = _checkbox4.FindById<TextRendererSceneObject>("CurrencyTxt");
            _checkbox3CurrencyTxt = _checkbox3.FindById<TextRendererSceneObject>("CurrencyTxt");
            _checkbox2CurrencyTxt = _checkbox2.FindById<TextRendererSceneObject>("CurrencyTxt");
            _checkbox1CurrencyTxt = _checkbox1.FindById<TextRendererSceneObject>("CurrencyTxt");
            _checkbox6PriceText = _checkbox6.FindById<TextRendererSceneObject>("PriceText");
            _checkbox5PriceText = _checkbox5.FindById<TextRendererSceneObject>("PriceText");
            _checkbox4PriceText = _checkbox4.FindById<TextRendererSceneObject>("PriceText");
            _checkbox3PriceText = _checkbox3.FindById<TextRendererSceneObject>("PriceText");
            _checkbox2PriceText = _checkbox2.FindById<TextRendererSceneObject>("PriceText");
            _checkbox1PriceText = _checkbox1.FindById<TextRendererSceneObject>("PriceText");
            _checkbox6TotalText = _checkbox6.FindById<TextRendererSceneObject>("TotalText");
            _checkbox5TotalText = _checkbox5.FindById<TextRendererSceneObject>("TotalText");
            _checkbox4TotalText = _checkbox4.FindById<TextRendererSceneObject>("TotalText");
            _checkbox3TotalText = _checkbox3.FindById<TextRendererSceneObject>("TotalText");
            _checkbox2TotalText = _checkbox2.FindById<TextRendererSceneObject>("TotalText");
            _checkbox1TotalText = _checkbox1.FindById<TextRendererSceneObject>("TotalText");
            _checkbox6AmountText = _checkbox6.FindById<TextRendererSceneObject>("AmountText");
            _checkbox5AmountText = _checkbox5.FindById<TextRendererSceneObject>("AmountText");
            _checkbox4AmountText = _checkbox4.FindById<TextRendererSceneObject>("AmountText");
            _checkbox3AmountText = _checkbox3.FindById<TextRendererSceneObject>("AmountText");
            _checkbox2AmountText = _checkbox2.FindById<TextRendererSceneObject>("AmountText");
            _checkbox1AmountText = _checkbox1.FindById<TextRendererSceneObject>("AmountText");
            base.InitializeComponents();
        }

        /// <summary>
        /// One selectable row: its checkbox and labels, the option it stands for, and its
        /// preformatted status-points text, which Initialize sets and CheckRadio displays.
        /// </summary>
        internal class OptionLine
        {
            public CheckBox Radio;
            public TextRendererSceneObject Amount;
            public TextRendererSceneObject Discount;
            public TextRendererSceneObject Total;
            public TextRendererSceneObject Price;
            public Option<string> Option;
            public string TRSPoints;
        }
    }
}
