/*
 * Drives the welcome-bonus popup. InitializeComponents finds the Modes container, its buttons, the
 * avatar slot, the name and amount texts and the TRS sub-element, and creates DataModel. Prepare
 * must be called after that: it builds the avatar image, chooses between default and TRS mode from
 * the user state, the TRS flag and the loyalty status, and fills in the prize, bonus and
 * multiplier values. The collect button runs the Action that Prepare received as onClose, while
 * the close button runs CloseCommand, which Prepare leaves unchanged.
 */
using SOLMETOR.Resources.Core;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using Evtero.Content;
using Evtero.Events;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Input;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Media;
using Evtero.Utils;
using Evtero.Ext;
using Evtero;
namespace UI.Common
{
    [SceneResource("UI/Common/sceneWelcome@.object")]
    public class Welcome : UIControl
    {
        public Action CloseCommand;
        public Action CollectCommand;
        /// <summary>
        /// Created by Prepare and added under the avatar slot; null before Prepare runs.
        /// </summary>
        private WebImageSceneObject _webImageControl;
        public WelcomeModel DataModel;
        #region [ Element Queries ]
        private global::Evtero.Scene.V2.SceneObject _modes;
        private global::Evtero.Scene.V2.Widgets.Button _closeBtn;
        private global::Evtero.Scene.V2.SceneObject _userAva;
        private global::Evtero.Scene.V2.TtfTextSceneObject _nameTxt;
        private global::Evtero.Scene.V2.NinePatchSceneObject _titleBg;
        private global::Evtero.Scene.V2.Widgets.Button _collectBtn;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _titleTxt;
        private global::Evtero.Scene.V2.SceneObject _tRSMode;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _welcomeBonusText;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _statusMultiplier1Text;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _statusMultiplier0Text;
        /// <summary>
        /// Holds every PrizeText element under Modes, found with FindAllById instead of a
        /// single-element lookup.
        /// </summary>
        private IReadOnlyCollection<global::Evtero.Scene.V2.BitmapTextSceneObject> _modesPrizeText;
        private global::Evtero.Scene.V2.NinePatchSceneObject _btnBg;
        private global::Evtero.Scene.V2.SceneObject _vipLabel;
        private global::Evtero.Scene.V2.SceneObject _boostedLabel;
        #endregion
        /// <summary>
        /// Sets up the popup for one showing. It needs InitializeComponents to have run, because it
        /// uses _userAva, _tRSMode and DataModel.
        /// </summary>
        public void Prepare(LoyaltyService loyaltyService, bool isStandalone, WebImageLoader webImageLoader, Func<global::Evtero.Size, string> getAvatarUri, SpriteFrameSheet spriteFrame, double multiplier, double total, string name, bool isTrsEnabled, global::BRITEVEX.Shared.Loyalty.LoyaltyStatus loyaltyStatus, Action onClose, string userState) {
            // One is added to the incoming multiplier, so 0.5 becomes 1.5. That sum is used for
            // both the displayed multiplier and the prize.
            multiplier += 1;
            // Each call adds a new image object under the avatar slot. In standalone mode the
            // image shows the given sprite sheet and getAvatarUri is never called; otherwise a URL
            // is requested for the slot's current size.
            _webImageControl = new WebImageSceneObject(_userAva.Game, webImageLoader, true);
            _userAva.AddChild(_webImageControl);
            if (isStandalone) {
                _webImageControl.NormalSpriteRenderer.SpriteFrameSheet = spriteFrame;
            } else {
                _webImageControl.Url = getAvatarUri(_userAva.Size);
            }

            // The NEW_TELRANIA_USER state always gets the default mode, even when TRS is enabled.
            // In other states, TRS mode is used only when TRS is enabled, the status is not
            // Initial, and the user is not a VIP with a positive boost sum. loyaltyService is read
            // only for VIP users. In every remaining case no mode event is sent here.
            if (userState == "NEW_TELRANIA_USER") {
                Modes_Default();
            } else if (isTrsEnabled && loyaltyStatus != LoyaltyStatus.Initial) {
                if (loyaltyStatus != LoyaltyStatus.Vip || loyaltyService.StatusBoostFactorSum <= 0) {
                    Modes_Trs();
                    // The tier is passed to the TRS element as its state-machine state name, so
                    // ToSolmetorState must produce a name the scene defines.
                    _tRSMode.PostTrsEvent(new ParamEvent<string>(loyaltyStatus.ToSolmetorState()));

                    // WelcomeBonus and StatusMultiplier are filled only in TRS mode; other paths
                    // leave their earlier values in place.
                    DataModel.WelcomeBonus = total.ToCommaSeparatedString();
                    // Formats to two decimals in the invariant culture, then trims trailing zeros
                    // and then a bare point. For example, 1.5 gives 1.50 and then 1.5; 2 gives
                    // 2.00, then 2., then 2; 1.25 stays 1.25.
                    DataModel.StatusMultiplier = multiplier.ToString("N2", CultureInfo.InvariantCulture).TrimEnd('0').TrimEnd('.');
                }
            }

            // The prize is set on every path. With total 1000 and an incoming multiplier of 0.5 it
            // is 1000 × 1.5 = 1500 before formatting.
            DataModel.Prize = (total * multiplier).ToCommaSeparatedString();
            _nameTxt.Text = name;

            // Replaces any earlier CollectCommand, so the collect button now calls onClose.
            CollectCommand = onClose;
        }
        public Welcome(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        /// <summary>
        /// Nested lookups depend on earlier ones. Every element is searched inside Modes, BtnBg
        /// inside CollectBtn, and VipLabel and BoostedLabel inside TRSMode, so those parents must
        /// be found first.
        /// </summary>
        protected override void InitializeComponents()
        {
            _modes = _sceneObject.FindById<SceneObject>("Modes");
            _closeBtn = _modes.FindById<global::Evtero.Scene.V2.Widgets.Button>("CloseBtn");
            _closeBtn.Clicked += () =>
            {
                if(CloseCommand != null)
                {
                    CloseCommand();
                }
            };
            _userAva = _modes.FindById<SceneObject>("UserAva");
            _nameTxt = _modes.FindById<global::Evtero.Scene.V2.TtfTextSceneObject>("NameTxt");
            _titleBg = _modes.FindById<NinePatchSceneObject>("TitleBg");
            _collectBtn = _modes.FindById<global::Evtero.Scene.V2.Widgets.Button>("CollectBtn");
            _collectBtn.Clicked += () =>
            {
                if(CollectCommand != null)
                {
                    CollectCommand();
                }
            };
            _titleTxt = _modes.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("TitleTxt");
            _tRSMode = _modes.FindById<SceneObject>("TRSMode");
            _welcomeBonusText = _modes.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("WelcomeBonusText");
            _statusMultiplier1Text = _modes.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("StatusMultiplier1Text");
            _statusMultiplier0Text = _modes.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("StatusMultiplier0Text");
            _modesPrizeText = _modes.FindAllById<global::Evtero.Scene.V2.BitmapTextSceneObject>("PrizeText");
            _btnBg = _collectBtn.FindById<NinePatchSceneObject>("BtnBg");
            _vipLabel = _tRSMode.FindById<SceneObject>("VipLabel");
            _boostedLabel = _tRSMode.FindById<SceneObject>("BoostedLabel");
			DataModel = new WelcomeModel(this);
            base.InitializeComponents();
        }
        #region [ State Machines Triggers ]
        /// <summary>
        /// The Modes element switches between default and trs; Prepare sends one of these itself.
        /// </summary>
        public void Modes_Default()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }
        public void Modes_Trs()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("trs"));
        }
        public void Modes_CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void Modes_CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        public void Modes_CollectBtn_Up()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /// <summary>
        /// TRSMode events name a loyalty tier or no_trs. Prepare does not call these methods;
        /// instead it posts an event built from the loyalty status.
        /// </summary>
        public void Modes_TRSMode_NoTrs()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));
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
        /// VipLabel and BoostedLabel are children of TRSMode, each with its own state machine and
        /// its own show and hide events.
        /// </summary>
        public void Modes_TRSMode_VipLabel_Hide()
        {
            _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_TRSMode_VipLabel_Show()
        {
            _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
        public void Modes_TRSMode_BoostedLabel_NoBoosted()
        {
            _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
        }
        public void Modes_TRSMode_BoostedLabel_Boosted()
        {
            _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
        }
        #endregion
		#region [ Model ]
		/// <summary>
		/// String values kept in the base Model under brace-wrapped keys. Prepare always sets Prize
		/// but sets the other two only in TRS mode.
		/// </summary>
		public class WelcomeModel : Model
		{
			public WelcomeModel(Welcome sceneObject)
				: base(sceneObject)
			{
			}
			public string WelcomeBonus
			{
				get { return Get(WelcomeBonusKey); }
				set { Set(WelcomeBonusKey, value); }
			}
			public string StatusMultiplier
			{
				get { return Get(StatusMultiplierKey); }
				set { Set(StatusMultiplierKey, value); }
			}
			public string Prize
			{
				get { return Get(PrizeKey); }
				set { Set(PrizeKey, value); }
			}
			private static readonly string WelcomeBonusKey = "{WelcomeBonus}";
			private static readonly string StatusMultiplierKey = "{StatusMultiplier}";
			private static readonly string PrizeKey = "{Prize}";
		}
		#endregion
    }
}
