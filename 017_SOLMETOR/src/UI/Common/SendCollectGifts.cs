/*
 * Wraps a loaded gifts scene as a UI control. InitializeComponents looks up named children under
 * the root, under Pages, and under the nested containers Counter, Loader, BottomText and TRSMode.
 * It also routes each button's Clicked to a public Action the owner may assign, and creates
 * DataModel bound to this control. Callers change visuals through small methods that each send one
 * string event to one child's state machine; Mode_Collect and Mode_Send combine several of these.
 * SetTrs, reached only through Mode_Collect, reads GameSession, TrsService and LoyaltyService to
 * pick a status event, a boosted label state and DataModel.Multiplier, so those services must be
 * assigned first.
 */
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using SF.Common.UI;
using System;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TrsPromo;
using BRITEVEX.Shared.TotalRewardsSocial.UI;

namespace UI.Common
{
	/// <summary>
	/// All fields below stay null until InitializeComponents has run, so the accessors, the filter
	/// event and every state method fail if used earlier.
	/// </summary>
	[SceneResource("UI/Common/sceneSendCollectGifts@.object", ScreenConstructor.IUI)]
	public class SendCollectGifts : UIControl
	{
		private Button _closeBtn;
		/// <summary>
		/// Each public Action here is called from its button's Clicked handler only when non-null;
		/// leaving one unassigned makes that click do nothing.
		/// </summary>
		public Action CloseCommand;
        private SceneObject _pages;
		private SceneObject _counter;
		private Button _sendBtn;
		public Action SendCommand;
		private Button _collectBtn;
		public Action CollectCommand;
		private Button _eQ2Btn;
		public Action Eq2Command;
        private SceneObject _loader;
		private SceneObject _sendListPlaceItems;
		private SceneObject _placeItems;
		private ProgressBar _scrollBarContainer;
		private Button _giftAllBtn;
		public Action GiftallCommand;
		private Button _inviteFriendsBtn;
		public Action InvitefriendsCommand;
		private NinePatchSceneObject _titleBg;
		private CheckBox _selectAllChb;
		private CheckBox _filterChb;
		private BitmapTextSceneObject _friendsCountText;
		private BitmapTextSceneObject _playingFriendsCountText;
		private SceneObject _bottomText;
        private SceneObject _tRSMode;
		private Button _nextBtn;
		public Action NextCommand;
		private BitmapTextSceneObject _line0;
		private BitmapTextSceneObject _line1;
		private BitmapTextSceneObject _titleText;
		private Button _connectBtn;
		public Action ConnectCommand;
		private Button _sendGiftsBtn;
		public Action SendgiftsCommand;
		private BitmapTextSceneObject _msgCount;
		private BitmapTextSceneObject _levelText;
		private BitmapTextSceneObject _loaderLine0;
		private BitmapTextSceneObject _small_botom_label;
		private BitmapTextSceneObject _giftCountText;
        /// <summary>
        /// _vipLabel, _multiplierText, _maxCounterText and _boostedLabel are looked up inside
        /// TRSMode, not inside Pages directly.
        /// </summary>
        private SceneObject _vipLabel;
		private BitmapTextSceneObject _multiplierText;
		private BitmapTextSceneObject _maxCounterText;
        private SceneObject _boostedLabel;
	    /// <summary>
	    /// Created in InitializeComponents; SetTrs reads its MaxCounter and writes its Multiplier.
	    /// </summary>
	    public SendCollectGiftsModel DataModel;

        public Button collectBtn
        {
            get { return _collectBtn; }

        }
        public Button sendBtn
        {
            get { return _sendBtn; }

        }
        public Button closeBtn
        {
            get { return _closeBtn; }

        }
        public CheckBox FriendsFilterCheckBox
        {
            get { return _filterChb; }

        }

        /// <summary>
        /// Reports the filter checkbox's Down state at the moment of reading.
        /// </summary>
        public bool AllFriendsFilter
        {
            get { return _filterChb.Down; }
        }

        /// <summary>
        /// Subscriptions go straight onto the checkbox's Clicked event, so adding a handler before
        /// InitializeComponents throws on the null _filterChb.
        /// </summary>
        public event Action AllFriendsFilterChanged
        {
            add { _filterChb.Clicked += value; }
            remove { _filterChb.Clicked -= value; }
        }

        public ProgressBar scrollBarContainer
        {
            get { return _scrollBarContainer; }

        }

        public SceneObject counter
        {
            get { return _counter; }

        }

        public SceneObject pages
        {
            get { return _pages; }

        }

        /// <summary>
        /// Exposes the bitmap text field under the TextRendererSceneObject type; levelText below
        /// does the same.
        /// </summary>
        public TextRendererSceneObject msgCount
        {
            get { return _msgCount; }

        }
        public Button sendGiftsBtn
        {
            get { return _sendGiftsBtn; }

        }
        public Button inviteFriendsBtn
        {
            get { return _inviteFriendsBtn; }

        }
        public Button connectBtn
        {
            get { return _connectBtn; }

        }
        public TextRendererSceneObject levelText
        {
            get { return _levelText; }

        }
        public Button giftAllBtn
        {
            get { return _giftAllBtn; }

        }
        /// <summary>
        /// Maps to the PlaceItems child, while placeForSendItems maps to SendListPlaceItems; both
        /// are found under Pages.
        /// </summary>
        public SceneObject placeForCollectItems
        {
            get { return _placeItems; }

        }
        public SceneObject placeForSendItems
        {
            get { return _sendListPlaceItems; }

        }
        public Button nextBtn
        {
            get { return _nextBtn; }

        }

        public CheckBox SelectAllCheckBox
        {
            get { return _selectAllChb; }

        }

		/// <summary>
		/// Assigned from outside. SetTrs dereferences GameSession, TrsService and LoyaltyService
		/// without null checks, so all three must be set before Mode_Collect.
		/// </summary>
		public LoyaltyService LoyaltyService {get;set;}
        public TrsService TrsService {get;set;}
        public GameSession GameSession {get;set;}	
        
	   /// <summary>
	   /// Sends "collect" and then "collect_list" to Pages, hides the scroll bar, and finally
	   /// applies the status and boost state through SetTrs.
	   /// </summary>
	   public void Mode_Collect()
		{
			Pages_Collect();
            Pages_CollectList();
            HideScroll();
            SetTrs();
		}

        public void HideScroll()
        {
            _scrollBarContainer.Visible = false;
        }

        /// <summary>
        /// Chooses the TRSMode event, the boosted label state and the multiplier text from feature
        /// flags, loyalty status and active promotions.
        /// </summary>
        private void SetTrs()
        {
            // Leaves early when the LoyaltySystem feature is absent or MaxCounter is exactly the
            // string "0"; in that path Multiplier keeps whatever value it had.
            if(!GameSession.Features.Contains(GameFeature.LoyaltySystem) || DataModel.MaxCounter == "0")
            {
                Pages_TRSMode_NoTrs();
                Pages_TRSMode_BoostedLabel_NoBoosted();
                return;
            }

            var trsAndLoyaltyEnaable = TrsService.IsTrsAndLoyaltyEnabled;
            // When the combined flag is off, status falls back to Bronze, so the event name and
            // multiplier text follow the Bronze branch.
            LoyaltyStatus status = trsAndLoyaltyEnaable ? LoyaltyService.SocialStatus : LoyaltyStatus.Bronze;
            var isGiftsFeature = GameSession.Features.Contains(GameFeature.GiftsExplaining);
            // The suffix is added only with the GiftsExplaining feature. For example, if
            // ToSolmetorState returned "gold", the name would be "gold_gifts_info", the same
            // string that Pages_TRSMode_GoldGiftsInfo sends.
            string changeEventName = status.ToSolmetorState() + (isGiftsFeature ? "_gifts_info" : "");

			var vip_boosted_promotions = false;            
            
            // A null Promotions list counts as no boost.
            if (TrsService.Promotions != null) 
            {
                vip_boosted_promotions = TrsService.Promotions.Exists(promo =>
                {
                    // A STATUS_BOOST promotion matches with any description. A BENEFIT_BOOST
                    // promotion matches only when its description equals one of the three listed
                    // texts exactly, including case.
                    return promo.type == "STATUS_BOOST" || (promo.type == "BENEFIT_BOOST" && (promo.description == "Gift Collection" || promo.description == "Friend Gifts" || promo.description == "House Daily Bonus"));
                });
            }

            // The status event goes out through PostTrsEvent on the TRSMode container, not through
            // the StateMachine.SendEvent call that the Pages_TRSMode_* methods use.
            _tRSMode.PostTrsEvent(new Evtero.Events.ParamEvent<string>(changeEventName));
            _boostedLabel.PostStateMachineEvent(vip_boosted_promotions ? "boosted" : "no_boosted");

            // The flag is read again here; it gives the same branch as the status choice above
            // when the service returns a stable value.
            if(TrsService.IsTrsAndLoyaltyEnabled)
            {
                double multiplier = LoyaltyService.GetBenefitRealValue(LoyaltyBenefit.GiftsMultipler);
                // Values below 1 are raised to 1, so the shown percentage never drops below the
                // base amount.
                if(multiplier < 1)
                {
                    multiplier = 1;
                }

                // Bronze shows the full percentage, other statuses only the extra part. For
                // example, a multiplier of 1.5 gives 150 for Bronze and 50 otherwise before
                // formatting, and a multiplier of 1 gives 0 for a non-Bronze status.
                if(status == LoyaltyStatus.Bronze)
                {
                    DataModel.Multiplier = (multiplier * 100).ToCommaSeparatedString();
                }
                else
                {
                    DataModel.Multiplier = ((multiplier - 1) * 100).ToCommaSeparatedString();
                }
            }
            else
            {
                // With the flag off, the text is the fixed "100", which matches Bronze at a
                // multiplier of 1.
                DataModel.Multiplier = "100";
            }
        }

	   /// <summary>
	   /// Unlike Mode_Collect, this does not call SetTrs, so TRSMode, the boosted label and
	   /// Multiplier keep their previous state.
	   /// </summary>
	   public void Mode_Send()
		{
            
			Pages_Send();
            Pages_SendList();  
			HideScroll();  
		}

		public SendCollectGifts(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
		}

		/// <summary>
		/// The order of lookups matters: Pages, Counter, Loader, BottomText and TRSMode must be
		/// found before the nested searches below that start from them.
		/// </summary>
		protected override void InitializeComponents()
		{
			_closeBtn=_sceneObject.FindById<Button>("CloseBtn");
			// The null check runs at click time, so commands can be assigned or replaced after
			// initialization and take effect at once.
			_closeBtn.Clicked += () => {if(CloseCommand != null){CloseCommand();}};

            _pages = _sceneObject.FindById<SceneObject>("Pages");
			_counter=_sceneObject.FindById<SceneObject>("Counter");
			_sendBtn=_sceneObject.FindById<Button>("SendBtn");
			_sendBtn.Clicked += () => {if(SendCommand != null){SendCommand();}};
			_collectBtn=_sceneObject.FindById<Button>("CollectBtn");
			_collectBtn.Clicked += () => {if(CollectCommand != null){CollectCommand();}};
			_eQ2Btn=_sceneObject.FindById<Button>("EQ2Btn");
			_eQ2Btn.Clicked += () => {if(Eq2Command != null){Eq2Command();}};
            // From here on, lookups start at Pages, not at the scene root.
            _loader = _pages.FindById<SceneObject>("Loader");
            _sendListPlaceItems = _pages.FindById<SceneObject>("SendListPlaceItems");
			_placeItems=_pages.FindById<SceneObject>("PlaceItems");
			_scrollBarContainer=_pages.FindById<ProgressBar>("ScrollBarContainer");
			_giftAllBtn=_pages.FindById<Button>("GiftAllBtn");
			_giftAllBtn.Clicked += () => {if(GiftallCommand != null){GiftallCommand();}};
			_inviteFriendsBtn=_pages.FindById<Button>("InviteFriendsBtn");
			_inviteFriendsBtn.Clicked += () => {if(InvitefriendsCommand != null){InvitefriendsCommand();}};
			_titleBg=_pages.FindById<NinePatchSceneObject>("TitleBg");
			_selectAllChb=_pages.FindById<CheckBox>("SelectAllChb");
			_filterChb=_pages.FindById<CheckBox>("FilterChb");
			_friendsCountText=_pages.FindById<BitmapTextSceneObject>("FriendsCountText");
			_playingFriendsCountText=_pages.FindById<BitmapTextSceneObject>("PlayingFriendsCountText");
			_bottomText=_pages.FindById<SceneObject>("BottomText");
			_tRSMode = _pages.FindById<SceneObject>("TRSMode");
			_nextBtn=_pages.FindById<Button>("NextBtn");
			_nextBtn.Clicked += () => {if(NextCommand != null){NextCommand();}};
			_line0=_pages.FindById<BitmapTextSceneObject>("Line0");
			_line1=_pages.FindById<BitmapTextSceneObject>("Line1");
			_titleText=_pages.FindById<BitmapTextSceneObject>("TitleText");
			_connectBtn=_pages.FindById<Button>("ConnectBtn");
			_connectBtn.Clicked += () => {if(ConnectCommand != null){ConnectCommand();}};
			_sendGiftsBtn=_pages.FindById<Button>("SendGiftsBtn");
			_sendGiftsBtn.Clicked += () => {if(SendgiftsCommand != null){SendgiftsCommand();}};

            // Each search here is scoped to its container, so the id "Line0" is taken from inside
            // Loader for _loaderLine0, separately from the _line0 found under Pages.
            _msgCount = _counter.FindById<BitmapTextSceneObject>("MsgCount");
            _levelText = _loader.FindById<BitmapTextSceneObject>("LevelText");
            _loaderLine0 = _loader.FindById<BitmapTextSceneObject>("Line0");
            _small_botom_label = _bottomText.FindById<BitmapTextSceneObject>("small_botom_label");
            _giftCountText = _bottomText.FindById<BitmapTextSceneObject>("GiftCountText");
            _vipLabel = _tRSMode.FindById<SceneObject>("VipLabel");
            _multiplierText = _tRSMode.FindById<BitmapTextSceneObject>("MultiplierText");
            _maxCounterText = _tRSMode.FindById<BitmapTextSceneObject>("MaxCounterText");
            _boostedLabel = _tRSMode.FindById<SceneObject>("BoostedLabel");
			
			// The model is built after all lookups and before the base class initialization
			// finishes.
			DataModel = new SendCollectGiftsModel(this);
			
			base.InitializeComponents();
		}

		/// <summary>
		/// Each method from here on sends one fixed string event to a single child's state machine;
		/// what the event shows depends on the states defined in the scene.
		/// </summary>
		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void CloseBtn_Dis()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		/// <summary>
		/// These methods switch the whole Pages container between its screens, such as loader,
		/// lists, empty cases, maintenance and error.
		/// </summary>
		public void Pages_Preloader()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("preloader"));
		}

        public void Pages_SendList()
        {
            _pages.StateMachine.SendEvent(new ParamEvent<string>("send_list"));
        }

        public void Pages_CollectList()
        {
            _pages.StateMachine.SendEvent(new ParamEvent<string>("collect_list"));
        }

		public void Pages_Merged()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("merged"));
		}

		public void Pages_MergedNoImage()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("merged_no_image"));
		}

		public void Pages_MergedNextBg()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("merged_next_bg"));
		}

		public void Pages_ConnectToFacebook()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("connect_to_facebook"));
		}

		public void Pages_ConnectToFacebookNoImage()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("connect_to_facebook_no_image"));
		}

		public void Pages_ConnectToFacebookNextBg()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("connect_to_facebook_next_bg"));
		}

		public void Pages_NoFriends()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("no_friends"));
		}

		public void Pages_NoFriendsNextBg()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("no_friends_next_bg"));
		}

		public void Pages_NoGifts()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("no_gifts"));
		}

		public void Pages_NoGiftsNextBg()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("no_gifts_next_bg"));
		}

		public void Pages_Maintenance()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("maintenance"));
		}

		public void Pages_Generic()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("generic"));
		}

		public void Pages_Error()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("error"));
		}

		public void Pages_NoFriends2()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("no_friends2"));
		}

		public void Pages_Send()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("send"));
		}

		public void Pages_Collect()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("collect"));
		}
        
		public void Pages_GiftAllBtn_Up()
		{
			_giftAllBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_GiftAllBtn_Dis()
		{
			_giftAllBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Pages_InviteFriendsBtn_Up()
		{
			_inviteFriendsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_InviteFriendsBtn_Dis()
		{
			_inviteFriendsBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Pages_SelectAllChb_Up()
		{
			_selectAllChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_SelectAllChb_Dis()
		{
			_selectAllChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		public void Pages_FilterChb_Up()
		{
			_filterChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_FilterChb_Dis()
		{
			_filterChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

        /// <summary>
        /// BottomText toggles between "default" and "counter"; it holds small_botom_label and
        /// GiftCountText.
        /// </summary>
        public void Pages_BottomText_Default()
		{
			_bottomText.StateMachine.SendEvent(new ParamEvent<string>("default"));
		}

        public void Pages_BottomText_Counter()
		{
            _bottomText.StateMachine.SendEvent(new ParamEvent<string>("counter"));
		}

        /// <summary>
        /// These event names follow the same pattern that SetTrs builds from the status, with or
        /// without the "_gifts_info" suffix.
        /// </summary>
        public void Pages_TRSMode_NoTrs()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));
        }

		public void Pages_TRSMode_Bronze()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
		}

		public void Pages_TRSMode_Silver()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
		}

		public void Pages_TRSMode_Gold()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
		}

		public void Pages_TRSMode_Platinum()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
		}
		public void Pages_TRSMode_Diamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
		}

		public void Pages_TRSMode_RoyalDiamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
		}
		public void Pages_TRSMode_BlackDiamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
		}

        public void Pages_TRSMode_BronzeGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze_gifts_info"));
		}

		public void Pages_TRSMode_SilverGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver_gifts_info"));
		}

		public void Pages_TRSMode_GoldGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold_gifts_info"));
		}

		public void Pages_TRSMode_PlatinumGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum_gifts_info"));
		}
		public void Pages_TRSMode_DiamondGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond_gifts_info"));
		}

		public void Pages_TRSMode_RoyalDiamondGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond_gifts_info"));
		}
		public void Pages_TRSMode_BlackDiamondGiftsInfo()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond_gifts_info"));
		}

		/// <summary>
		/// VipLabel is a TRSMode child; SetTrs never touches it, so only these two methods change
		/// its state.
		/// </summary>
		public void Pages_TRSMode_VipLabel_Hide()
		{
			_vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}

		public void Pages_TRSMode_VipLabel_Show()
		{
			_vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}

        /// <summary>
        /// SetTrs sends these same two strings to the boosted label through PostStateMachineEvent.
        /// </summary>
        public void Pages_TRSMode_BoostedLabel_NoBoosted()
		{
			_boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
		}

		public void Pages_TRSMode_BoostedLabel_Boosted()
		{
			_boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
		}
        
		public void Pages_NextBtn_Up()
		{
			_nextBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_ConnectBtn_Up()
		{
			_connectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_SendGiftsBtn_Up()
		{
			_sendGiftsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Pages_SendGiftsBtn_Dis()
		{
			_sendGiftsBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		/// <summary>
		/// Counter holds MsgCount; showing or hiding it does not change the MsgCount value in
		/// DataModel.
		/// </summary>
		public void Counter_Hide()
		{
			_counter.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}

		public void Counter_Show()
		{
			_counter.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}

		public void SendBtn_Up()
		{
			_sendBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void CollectBtn_Up()
		{
			_collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		/// <summary>
		/// EQ2Btn has tooltip states as well as the usual "up" and "dis" button states.
		/// </summary>
		public void EQ2Btn_Hide()
		{
			_eQ2Btn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}

		public void EQ2Btn_Showtooltip()
		{
			_eQ2Btn.StateMachine.SendEvent(new ParamEvent<string>("showtooltip"));
		}

		public void EQ2Btn_Hidetooltip()
		{
			_eQ2Btn.StateMachine.SendEvent(new ParamEvent<string>("hidetooltip"));
		}

		public void EQ2Btn_Up()
		{
			_eQ2Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void EQ2Btn_Dis()
		{
			_eQ2Btn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}

		/// <summary>
		/// Holds the dialog's text values in the base Model, keyed by brace-wrapped placeholder
		/// strings; every property is a plain string pass-through to Get and Set.
		/// </summary>
		public class SendCollectGiftsModel : SOLMETOR.Resources.Core.Model
        {
			/// <summary>
			/// The keys are fixed, shared by all instances, and written with their braces included.
			/// </summary>
			private static readonly string FriendsCountKey = @"{FriendsCount}";
			private static readonly string PlayingFriendsKey = @"{PlayingFriends}";
			private static readonly string MaxGiftsCountKey = @"{MaxGiftsCount}";
			private static readonly string GiftCountKey = @"{GiftCount}";
			private static readonly string MaxCounterKey = @"{MaxCounter}";
			private static readonly string MultiplierKey = @"{Multiplier}";
			private static readonly string MsgCountKey = @"{MsgCount}";			
	
			public SendCollectGiftsModel(SendCollectGifts sceneObject) : base(sceneObject)
			{
			}

            public string FriendsCount
			{
				get { return Get(FriendsCountKey); }
				set { Set(FriendsCountKey, value); }
			}

            public string PlayingFriends
			{
				get { return Get(PlayingFriendsKey); }
				set { Set(PlayingFriendsKey, value); }
			}

			public string MaxGiftsCount
			{
				get { return Get(MaxGiftsCountKey); }
				set { Set(MaxGiftsCountKey, value); }
			}
			
			public string GiftCount
			{
				get { return Get(GiftCountKey); }
				set { Set(GiftCountKey, value); }
			}

			/// <summary>
			/// SetTrs compares this to "0" and skips the multiplier and status update on that exact
			/// value.
			/// </summary>
			public string MaxCounter
			{
				get { return Get(MaxCounterKey); }
				set { Set(MaxCounterKey, value); }
			}
			
			/// <summary>
			/// Written by SetTrs as a formatted percentage, or as "100" when the combined flag is
			/// off.
			/// </summary>
			public string Multiplier
			{
				get { return Get(MultiplierKey); }
				set { Set(MultiplierKey, value); }
			}

            public string MsgCount
			{
				get { return Get(MsgCountKey); }
				set { Set(MsgCountKey, value); }
			}
			
        }
	}
}
