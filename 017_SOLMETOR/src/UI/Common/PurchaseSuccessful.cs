/*
 * Drives the popup shown after a successful purchase. InitializeComponents finds the close and OK
 * buttons, the Modes panel with its text fields, and the TRSMode group with its VIP and boosted
 * labels. It routes the two button clicks to CloseCommand and OkCommand and creates a DataModel
 * holding the coins, price, credits and points values. The state methods then switch the look of
 * each part, with TRSMode and its labels nested inside Modes. ApplyBenefits serves
 * IBenefitContainer by turning the boost icon on in Modes when exactly one benefit is given.
 */
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using System;
using System.Collections.Generic;
using BRITEVEX.Shared.Benefits;

namespace UI.Common
{
    [SceneResource("UI/Common/scenePurchaseSuccessful@.object", ScreenConstructor.UI)]
    public class PurchaseSuccessful : UIControl, IBenefitContainer
    {
        private Button _closeBtn;
        public Action CloseCommand;

        private NinePatchSceneObject _titleBg;

        private Button _okBtn;
        public Action OkCommand;

        private SceneObject _modes;

        private NinePatchSceneObject _btnBg;

        private BitmapTextSceneObject _titleTxt;

        private BitmapTextSceneObject _creditsText;

        private BitmapTextSceneObject _coinsText;
        
        private BitmapTextSceneObject _coins2Text;

        private BitmapTextSceneObject _pointsText;

        private BitmapTextSceneObject _points2Text;

        private SceneObject _tRSMode;

        /// <summary>
        /// Every text object with id LineText under Modes, gathered with FindAllById rather than
        /// the single lookup used for the other fields.
        /// </summary>
        private IReadOnlyCollection<BitmapTextSceneObject> _modesLineText;

        private SceneObject _vipLabel;

        private SceneObject _boostedLabel;

        /// <summary>
        /// A null array throws on Length. An empty array, or one with two or more benefits, sends
        /// nothing, so the boost icon keeps whatever state it had. The benefit's type is not
        /// checked.
        /// </summary>
        public void ApplyBenefits(BenefitType[] benefits)
        {
            if (benefits.Length == 1)
            {
                Modes_BoostIconOn();
            }
        }

        /// <summary>
        /// Null until InitializeComponents has run.
        /// </summary>
        public SceneObject TrsMode { get { return _tRSMode; } }

        /// <summary>
        /// Each value is stored under its own key, such as "{Coins}", through the base Model's Get
        /// and Set.
        /// </summary>
        public class PurchaseSuccessfulModel : Model
        {
            private static readonly string CoinsKey = "{Coins}";
            public string Coins
            {
                get { return Get(CoinsKey); }
                set { Set(CoinsKey, value); }
            }

            private static readonly string PriceKey = "{Price}";
            public string Price
            {
                get { return Get(PriceKey); }
                set { Set(PriceKey, value); }
            }

            private static readonly string CreditsKey = "{Credits}";
            public string Credits
            {
                get { return Get(CreditsKey); }
                set { Set(CreditsKey, value); }
            }

            private static readonly string PointsKey = "{Points}";
            public string Points
            {
                get { return Get(PointsKey); }
                set { Set(PointsKey, value); }
            }

            public PurchaseSuccessfulModel(PurchaseSuccessful sceneObject)
                : base(sceneObject)
            {
            }
        }

        public PurchaseSuccessfulModel DataModel;

        public PurchaseSuccessful(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Lookups are chained: the text fields and TRSMode are searched under Modes, BtnBg under
        /// the OK button, and the two labels under TRSMode, so each parent must be found before its
        /// children.
        /// </summary>
        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // Both click handlers read their delegate at click time, so commands can be set after
            // initialization, and a null one makes the click do nothing.
            _closeBtn.Clicked += () =>
            {
                if (CloseCommand != null)
                    CloseCommand();
            };

            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _okBtn.Clicked += () =>
            {
                if (OkCommand != null)
                    OkCommand();
            };

            _modes = _sceneObject.FindById<SceneObject>("Modes");

            _btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");

            _titleTxt = _modes.FindById<BitmapTextSceneObject>("TitleTxt");

            _creditsText = _modes.FindById<BitmapTextSceneObject>("CreditsText");

            _coinsText = _modes.FindById<BitmapTextSceneObject>("CoinsText");

            _coins2Text = _modes.FindById<BitmapTextSceneObject>("Coins2Text");

            _pointsText = _modes.FindById<BitmapTextSceneObject>("PointsText");

            _points2Text = _modes.FindById<BitmapTextSceneObject>("Points2Text");

            _tRSMode = _modes.FindById<SceneObject>("TRSMode");

            _modesLineText = _modes.FindAllById<BitmapTextSceneObject>("LineText");

            _vipLabel = _tRSMode.FindById<SceneObject>("VipLabel");

            _boostedLabel = _tRSMode.FindById<SceneObject>("BoostedLabel");

            DataModel = new PurchaseSuccessfulModel(this);

            base.InitializeComponents();
        }

        #region CloseBtn Versions: dis, up

        public void CloseBtn_Up() { _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void CloseBtn_Dis() { _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }

        #endregion

        #region OkBtn Versions: up, up_great, up_lobby, up_reload

        /// <summary>
        /// The OK button's four looks, one event string each, as listed in the region header.
        /// </summary>
        public void OkBtn_Up() { _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void OkBtn_UpReload() { _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_reload")); }

        public void OkBtn_UpLobby() { _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_lobby")); }

        public void OkBtn_UpGreat() { _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_great")); }

        #endregion

        #region Modes Versions: boost_icon_off, boost_icon_on, coins, coins_trs, coins_trs_tr, default

        /// <summary>
        /// Modes_BoostIconOn is the one ApplyBenefits calls; each method here sends its event to
        /// the Modes panel's own state machine.
        /// </summary>
        public void Modes_BoostIconOff() { _modes.StateMachine.SendEvent(new ParamEvent<string>("boost_icon_off")); }
        public void Modes_BoostIconOn() { _modes.StateMachine.SendEvent(new ParamEvent<string>("boost_icon_on")); }

        public void Modes_Default() { _modes.StateMachine.SendEvent(new ParamEvent<string>("default")); }
        public void Modes_CoinsTrsTr() { _modes.StateMachine.SendEvent(new ParamEvent<string>("coins_trs_tr")); }

        public void Modes_CoinsTrs() { _modes.StateMachine.SendEvent(new ParamEvent<string>("coins_trs")); }
        public void Modes_Coins() { _modes.StateMachine.SendEvent(new ParamEvent<string>("coins")); }

        #region TRSMode Versions: bronze, diamond, gold, no_trs, platinum, royal_diamond, silver, black_diamond

        /// <summary>
        /// Each sends one tier event to TRSMode's own state machine; the VIP and boosted labels
        /// inside it are switched by the methods below.
        /// </summary>
        public void Modes_TRSMode_NoTrs() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs")); }
        public void Modes_TRSMode_Bronze() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze")); }
        public void Modes_TRSMode_Silver() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver")); }
        public void Modes_TRSMode_Gold() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold")); }
        public void Modes_TRSMode_Platinum() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum")); }
        public void Modes_TRSMode_Diamond() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond")); }
        public void Modes_TRSMode_RoyalDiamond() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond")); }
        public void Modes_TRSMode_BlackDiamond() { _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond")); }

        #region VipLabel Versions: hide, show

        /// <summary>
        /// The labels have their own state machines, so they are set independently of the tier.
        /// </summary>
        public void Modes_TRSMode_VipLabel_Hide() { _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Modes_TRSMode_VipLabel_Show() { _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show")); }

        #endregion

        #region BoostedLabel Versions: boosted, no_boosted

        public void Modes_TRSMode_BoostedLabel_NoBoosted() { _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }

        public void Modes_TRSMode_BoostedLabel_Boosted() { _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }

        #endregion

        #endregion

        #endregion
    }
}
