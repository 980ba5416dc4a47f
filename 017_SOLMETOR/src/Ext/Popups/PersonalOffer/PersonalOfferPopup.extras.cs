/*
 * Binds the popup to its scene children and switches their visual states. InitializeComponents
 * finds each child by id, wires the close and buy buttons to the optional CloseCommand and
 * BuycoinsCommand, creates DataModel and then runs the base initialisation. Children nested in
 * Sale, Was, TRS and TRSMode are found through those parents, so the parents are looked up first.
 * Each remaining method sends one fixed string event to one object's state machine, and the main
 * file calls them to pick badge and TRS states.
 */
using System;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using SF.Common.Utils;

namespace Ext.Popups.PersonalOffer
{
    public partial class PersonalOfferPopup : UIControl
    {
        /// <summary>
        /// Optional callbacks; either may stay null, because the click handlers check before
        /// invoking.
        /// </summary>
        public Action CloseCommand;
        public Action BuycoinsCommand;

        /// <summary>
        /// Container that receives the custom background, replacing _backgroundDefault once a video
        /// or image loads.
        /// </summary>
        private SceneObject _background;
        private SpriteSceneObject _backgroundDefault;
        private Button _closeBtn;
        private Button _buyCoinsBtn;
        private SceneObject _sale;
        private SceneObject _was;
        private BitmapTextSceneObject _timerTxt;
        private BitmapTextSceneObject _packageText;
        private BitmapTextSceneObject _priceText;
        private BitmapTextSceneObject _expiresLabelTxt;
        private SceneObject _tRS;
        private BitmapTextSceneObject _coinsText;
        /// <summary>
        /// Placeholder sprite removed either when custom sale art arrives or when the offer has no
        /// discount image URL.
        /// </summary>
        private SpriteSceneObject _defaultSale;
        private SceneObject _contSale;
        private BitmapTextSceneObject _saleTxt;
        private SpriteSceneObject _defaultWas;
        private SceneObject _contWas;
        private BitmapTextSceneObject _wasCoinsTxt;
        /// <summary>
        /// Passed to StripeText when the crossed-out amount is drawn.
        /// </summary>
        private BitmapTextSceneObject _strikethrough;
        private BitmapTextSceneObject _statusPointsTxt;
        private SceneObject _tRSMode;
        private SceneObject _vipLabel;

		/// <summary>
		/// Passes the root scene object and content manager to the base control; the lookups happen
		/// later in InitializeComponents.
		/// </summary>
		public PersonalOfferPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// FindById is called on _sale, _was, _tRS and _tRSMode for nested children, so each parent
        /// must be assigned before its children are looked up.
        /// </summary>
        protected override void InitializeComponents()
        {
            _background = _sceneObject.FindById<SceneObject>("Background");
            _backgroundDefault = _sceneObject.FindById<SpriteSceneObject>("BackgroundDefault");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // A click with no CloseCommand set does nothing here; PersonalOfferPopup.Init adds its
            // own close handler as well.
            _closeBtn.Clicked += () =>
            {
                if (CloseCommand != null)
                {
                    CloseCommand();
                }
            };

            _buyCoinsBtn = _sceneObject.FindById<Button>("BuyCoinsBtn");
            _buyCoinsBtn.Clicked += () =>
            {
                if (BuycoinsCommand != null)
                {
                    BuycoinsCommand();
                }
            };

            _sale = _sceneObject.FindById<SceneObject>("Sale");
            _was = _sceneObject.FindById<SceneObject>("Was");
            _timerTxt = _sceneObject.FindById<BitmapTextSceneObject>("TimerTxt");
            _packageText = _sceneObject.FindById<BitmapTextSceneObject>("PackageText");
            _priceText = _sceneObject.FindById<BitmapTextSceneObject>("PriceText");
            _expiresLabelTxt = _sceneObject.FindById<BitmapTextSceneObject>("ExpiresLabelTxt");
            _tRS = _sceneObject.FindById<SceneObject>("TRS");
            _coinsText = _sceneObject.FindById<BitmapTextSceneObject>("CoinsText");
            _defaultSale = _sale.FindById<SpriteSceneObject>("DefaultSale");
            _contSale = _sale.FindById<SceneObject>("ContSale");
            _saleTxt = _sale.FindById<BitmapTextSceneObject>("SaleTxt");
            _defaultWas = _was.FindById<SpriteSceneObject>("DefaultWas");
            _contWas = _was.FindById<SceneObject>("ContWas");
            _wasCoinsTxt = _was.FindById<BitmapTextSceneObject>("WasCoinsTxt");
            _strikethrough = _was.FindById<BitmapTextSceneObject>("Strikethrough");
            _statusPointsTxt = _tRS.FindById<BitmapTextSceneObject>("StatusPointsTxt");
            _tRSMode = _tRS.FindById<SceneObject>("TRSMode");
            _vipLabel = _tRSMode.FindById<SceneObject>("VipLabel");
            // DataModel is assigned here, so code that writes to it must run after
            // InitializeComponents.
            DataModel = new PersonalOfferPopupModel(this);

            base.InitializeComponents();
        }

public void CloseBtn_Up()
{
	_closeBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
}

public void CloseBtn_Dis()
{
	_closeBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
}

public void BuyCoinsBtn_Up()
{
	_buyCoinsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
}

/// <summary>
/// Initialize picks "empty" when the discount badge is not shown and "sale_badge" when it is.
/// </summary>
public void Sale_Empty()
{
	_sale.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("empty"));
}

public void Sale_SaleBadge()
{
	_sale.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("sale_badge"));
}

/// <summary>
/// Initialize picks "empty" unless the cross-out amount is shown, in which case it sends
/// "cross_badge".
/// </summary>
public void Was_Empty()
{
	_was.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("empty"));
}

public void Was_CrossBadge()
{
	_was.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("cross_badge"));
}

/// <summary>
/// UpdatePersonalOffer sends "trs_off" when the TRS and loyalty feature is disabled and "trs" when
/// it is enabled.
/// </summary>
public void TRS_TrsOff()
{
	_tRS.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("trs_off"));
}

public void TRS_Trs()
{
	_tRS.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("trs"));
}

/// <summary>
/// Each tier method sends one fixed tier name to TRSMode; UpdatePersonalOffer instead posts an
/// event built from the converted loyalty status.
/// </summary>
public void TRS_TRSMode_Bronze()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bronze"));
}

public void TRS_TRSMode_Silver()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("silver"));
}

public void TRS_TRSMode_Gold()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("gold"));
}

public void TRS_TRSMode_Platinum()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("platinum"));
}

public void TRS_TRSMode_Diamond()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("diamond"));
}

public void TRS_TRSMode_RoyalDiamond()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("royal_diamond"));
}

public void TRS_TRSMode_BlackDiamond()
{
	_tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("black_diamond"));
}

/// <summary>
/// Toggles the VIP label nested inside TRSMode through its own state machine.
/// </summary>
public void TRS_TRSMode_VipLabel_Hide()
{
	_vipLabel.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
}

public void TRS_TRSMode_VipLabel_Show()
{
	_vipLabel.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show"));
}
    }
}
