/*
 * Shows a personal offer as a popup: its price, a countdown to the offer's end, and optional sale
 * and crossed-out-quantity badges. Each badge's art can be swapped for an image loaded from a URL.
 * InitializeComponents finds the scene children. The constructor wires the buttons and the
 * countdown. Initialize then stores the offer, picks badge states, and waits for all image loads.
 * Update drives the countdown only once an offer has been set, because the countdown reads the
 * offer's end time. Buy and close clicks leave the popup as events or as a close.
 */
using Evtero.Content;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.PersonalOffers.Controller;
using BRITEVEX.Shared.PersonalOffers.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Evtero;
using Evtero.Events;
using Evtero.Models;
using SF.Common.Network;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Button = Evtero.Scene.V2.Widgets.Button;
using Evtero.Ext;

namespace BRITEVEX.Shared.PersonalOffers.View
{

    [SceneResource("UI/Popups/PersonalOffer/scenePersonalOfferPopup@.object", ScreenConstructor.Hierarchical)]
    public class BuyPersonalOfferPopup : Popup<Unit>, IBuyPersonalOfferPopup
    {
        /// <summary>
        /// Web images start off-scene; SetCustomImage puts each one in place of its default art
        /// only after it has loaded.
        /// </summary>
        private WebImageSceneObject _customBackground;
        private WebImageSceneObject _customPercentBackground;
        private WebImageSceneObject _customWasBackground;

        private readonly Countdown _poCountdown;

        /// <summary>
        /// Starting each event with an empty handler lets the popup raise it without a null check.
        /// </summary>
        public event Action BuyPersonalOfferClicked = () => { };
        public event Action PersonalOfferEnded = () => { };
        private PersonalOffer _po;

        private MultilineTextRendererSceneObject _centerTxt;
        private SceneObject _was;
        private SceneObject _sale;
        private SceneObject _trsContainer;
        private TextRendererSceneObject _timerTxt;
        private TextRendererSceneObject _expiresLabelTxt;
        private Button _buyCoinsBtn;
        private Button _closeBtn;
        private SceneObject _backgroundDefault;
        private SceneObject _background;
        private SceneObject _strikethrough;
        private TextRendererSceneObject _wasCoinsTxt;
        private SceneObject _contWas;
        private SceneObject _defaultWas;
        private TextRendererSceneObject _saleTxt;
        private SceneObject _contSale;
        private SceneObject _defaultSale;
        private TextRendererSceneObject _pointsTxt;
        private TextRendererSceneObject _statusTxt;
        private TextRendererSceneObject _btnName;

        public BuyPersonalOfferPopup(SceneObject rootSceneObject, WebImageLoader webImageLoader,
            IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            _customBackground = new WebImageSceneObject(Game, webImageLoader, true);
            _customPercentBackground = new WebImageSceneObject(Game, webImageLoader, true);
            _customWasBackground = new WebImageSceneObject(Game, webImageLoader, true);

            // These buttons must already be assigned by InitializeComponents at this point;
            // otherwise the subscription fails.
            _closeBtn.Clicked += () => DoClose(Unit.Nothing);
            _buyCoinsBtn.Clicked += () => BuyPersonalOfferClicked();

            // The remaining time is computed from _po on every tick. The tick shows it as hours,
            // minutes and seconds, and hh holds only the hours part of a TimeSpan, so whole days
            // are not shown. The end callback clears the text and raises PersonalOfferEnded.
            _poCountdown = new Countdown(() => _po.EndTime - DateTime.Now,
                t => { _timerTxt.Text = String.Format("{0:hh\\:mm\\:ss}", t); }, () =>
                {
                    _timerTxt.Text = string.Empty;
                    PersonalOfferEnded();
                });
        }

        public Popup<Unit> GetPopup()
        {
            return this;
        }

        /// <summary>
        /// The background load is always attempted, and each badge is set up only when its flag is
        /// on and the offer has a discount. Example: isCrossOutDiscountEnabled true but
        /// discountPercent 0 puts the sale badge in its empty state and loads no percent image.
        /// </summary>
        public async Task Initialize(PersonalOffer po, bool isCrossOutDiscountEnabled, bool isCrossOutQuantityEnabled)
        {
            UpdatePersonalOffer(po);

            var tasks = new List<Task>()
            {
                TrySetCustomImage(_customBackground, po.Offer.imageUrl, () => SetCustomImage(_background, _backgroundDefault, _customBackground))
            };

            if (isCrossOutDiscountEnabled && po.Offer.discountPercent > 0)
            {
                UpdateDiscount();
                tasks.Add(TrySetCustomImage(_customPercentBackground, po.Offer.discountPercentImageUrl,() => SetCustomImage(_contSale,_defaultSale,_customPercentBackground)));
            }
            else
            {
                Sale_Empty();
            }

            // The crossed-out quantity also needs a positive basic amount, because CenterCrossLine
            // sizes the strike line from that number.
            if (isCrossOutQuantityEnabled && po.Offer.discountPercent > 0 && po.Offer.basicCoinsAmount > 0)
            {
                UpdateQuantity();
                tasks.Add(TrySetCustomImage(_customWasBackground, po.Offer.coinsAmountImageUrl, () => SetCustomImage(_contWas, _defaultWas, _customWasBackground)));
            }
            else
            {
                Was_Empty();
            }

            // The returned booleans are ignored, so a failed load just leaves the default art in
            // place.
            await Task.WhenAll(tasks.ToArray());
        }

        private void SetCustomImage(SceneObject item, SceneObject itemToRemove, SceneObject itemToAdd)
        {
            // The swap is queued on the game thread, so the scene tree changes there rather than
            // wherever the image load finishes.
            _sceneObject.Game.Platform.GameThreadEnvironment.MarshalAsync(() =>
            {
                // The default item is removed from whichever object holds it, so it may sit at
                // any depth under the popup.
                itemToRemove.Parent?.RemoveChild(itemToRemove);
                item.AddChild(itemToAdd);
            });
        }

        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel,
            params AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorModel, customModels);

            // The null check stops the countdown from reading _po.EndTime before any offer is set.
            if (_po != null)
            {
                _poCountdown.Update();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The content manager is unloaded only on explicit disposal, and before the base
                // class tears down.
                ContentManager.UnLoad();
            }

            base.Dispose(disposing);
        }

        protected override void OnBackButton()
        {
            DoClose(Unit.Nothing);
        }

        public void UpdatePersonalOffer(PersonalOffer po)
        {
            _po = po;
            // Invariant culture keeps the dot as the decimal separator whatever the device locale,
            // and F2 always gives two decimals: an offerCoinsCost of 4.5 shows "FOR $ 4.50".
            _centerTxt.Text = String.Format(CultureInfo.InvariantCulture,"FOR $ {0:F2}", po.Offer.offerCoinsCost);
        }

        private void UpdateDiscount()
        {
            Sale_SaleBadge();
            _saleTxt.Text = String.Format("{0}%", _po.Offer.discountPercent);
        }

        private void UpdateQuantity()
        {
            Was_CrossBadge();
            CenterCrossLine(_po.Offer.basicCoinsAmount);
        }

        /// <summary>
        /// The strike line's width is set from text widths. Three renders are measured: the label
        /// with no number, the label with a fixed reference amount, and the label with the real
        /// amount. crossWidth equals (current − empty) / (reference − empty), so it is the real
        /// number's width as a fraction of the reference number's width. Example: widths 100, 200
        /// and 150 give offset 100 and crossWidth (150 − 200 + 100) / 100 = 0.5.
        /// </summary>
        private void CenterCrossLine(double value)
        {
            _wasCoinsTxt.Text = string.Format(CultureInfo.InvariantCulture, "WAS  COINS");
            var emptyWidth = _wasCoinsTxt.TextLineRenderer.TextBounds.Width;

            _wasCoinsTxt.Text = string.Format(CultureInfo.InvariantCulture, "WAS {0} COINS", 12000000d.ToCommaSeparatedString());
            var bigWidth = _wasCoinsTxt.TextLineRenderer.TextBounds.Width;

            var offset = bigWidth - emptyWidth;

            _wasCoinsTxt.Text = string.Format(CultureInfo.InvariantCulture, "WAS {0} COINS",  value.ToCommaSeparatedString());
            var currentWidth = _wasCoinsTxt.TextLineRenderer.TextBounds.Width;
            var crossWidth = (currentWidth - bigWidth + offset) * 1.0f / offset;

            // When the rendered text is wider than the text box, the scale shrinks by box/text.
            // Example: a box of 180 and text of 240 multiply crossWidth by 0.75.
            if (currentWidth > _wasCoinsTxt.Size.Width)
            {
                crossWidth *= _wasCoinsTxt.Size.Width * 1.0f / currentWidth;
            }

            // Only the X scale changes. The factor of 1.04 lets the line reach slightly past the
            // number's measured width.
            _strikethrough.TransformModel.Scale = new Vector2D(crossWidth * 1.04f, 1);
        }

        private async Task<bool> TrySetCustomImage(WebImageSceneObject webImage, string url, Action onSuccess)
        {
            // A null or empty URL skips the load and reports false, so the default art stays.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            var isSet = await webImage.LoadImageAsync(url);

            if (isSet)
            {
                onSuccess();
            }

            return isSet;
        }

        public void Was_CrossBadge()
        {
            // These helpers switch the named scene parts between states by sending state-machine
            // events named by the strings.
            _was.StateMachine.SendEvent(new ParamEvent<string>("cross_badge"));
        }

        public void Was_Empty()
        {
            _was.StateMachine.SendEvent(new ParamEvent<string>("empty"));
        }

        public void Sale_Empty()
        {
            _sale.StateMachine.SendEvent(new ParamEvent<string>("empty"));
        }

        public void Sale_SaleBadge()
        {
            _sale.StateMachine.SendEvent(new ParamEvent<string>("sale_badge"));
        }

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

        public void TrsContainer_ShowEmpty()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowEmpty"));
        }

        public void TrsContainer_ShowBronze()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }

        public void TrsContainer_ShowRoyalDiamond()
        {
            _trsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
        /// <summary>
        /// _was, _sale, _trsContainer and _buyCoinsBtn must be looked up before their children,
        /// because the later lookups search under them. The base call runs last, after every field
        /// is set.
        /// </summary>
        protected override void InitializeComponents()
        {
            _centerTxt = _sceneObject.FindById<MultilineTextRendererSceneObject>("CenterTxt");
            _was = _sceneObject.FindById<SceneObject>("Was");
            _sale = _sceneObject.FindById<SceneObject>("Sale");
            _trsContainer = _sceneObject.FindById<SceneObject>("TrsContainer");
            _timerTxt = _sceneObject.FindById<TextRendererSceneObject>("TimerTxt");
            _expiresLabelTxt = _sceneObject.FindById<TextRendererSceneObject>("ExpiresLabelTxt");
            _buyCoinsBtn = _sceneObject.FindById<Button>("BuyCoinsBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _backgroundDefault = _sceneObject.FindById<SceneObject>("BackgroundDefault");
            _background = _sceneObject.FindById<SceneObject>("Background");
            _strikethrough = _was.FindById<SceneObject>("strikethrough");
            _wasCoinsTxt = _was.FindById<TextRendererSceneObject>("WasCoinsTxt");
            _contWas = _was.FindById<SceneObject>("ContWas");
            _defaultWas = _was.FindById<SceneObject>("DefaultWas");
            _saleTxt = _sale.FindById<TextRendererSceneObject>("SaleTxt");
            _contSale = _sale.FindById<SceneObject>("ContSale");
            _defaultSale = _sale.FindById<SceneObject>("DefaultSale");
            _pointsTxt = _trsContainer.FindById<TextRendererSceneObject>("PointsTxt");
            _statusTxt = _trsContainer.FindById<TextRendererSceneObject>("StatusTxt");
            _btnName = _buyCoinsBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }

        public void ApplyTotalRewardsSocialView(LoyaltyStatus status, double statusPoints)
        {
            // The tier state comes from the status value. The points use current-culture default
            // formatting: 150 shows "+150 Status Points".
            _trsContainer.PostStateMachineEvent(status.ToState());
            _pointsTxt.Text = string.Format("+{0} Status Points", statusPoints);
        }
    }
}
