/*
 * Drives a two-tab gifts popup: a collect tab listing received gifts plus an optional lucy gift
 * and reward-for-update gift, and a send tab listing friends to pick from. Callers first pass data
 * in through SetFriends, SetGiftsMaxCount and one of the Show* methods. These build the scroll
 * lists and decide which page each tab will show by replacing the stored mode-switcher actions.
 * OpenCollectTab and OpenSendTab later run those actions after entering their mode. User actions
 * go back out through the public events, and their callbacks redraw the lists, update the counter
 * and log activity. Scroll building awaits a switch to the game context, so each builder checks
 * whether its container was disposed before attaching.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communicator.Core;
using SOLMETOR.UI.Controls;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using SF.Common;
using SF.Common.Network;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.UI.ModelView;
using SF.Common.Utils;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.AssetsRef;
using BRITEVEX.Shared.ReelsMachine.SoundEngine.Model;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;

namespace UI.Common
{
    /// <summary>
    ///     Geshenki
    /// </summary>
    public class GiftsPopup : Popup<Unit>
    {
        readonly BRITEVEX.Shared.UIFactory _uiFactory;
        readonly RenvatraAnalytics _analytics;
        readonly WebImageLoader _webImage;
        readonly GameSession _gameSession;
        readonly ISocialNetwork _socialNetwork;
        readonly AppEventAggregator _eventAggregator;
        readonly GamerSettings _gamerSettings;
        readonly IFbEventLogger _fbEventLogger;
        /// <summary>
        /// Decides whether the first tab opened is Send. It is reset to Regular once the send tab
        /// opens that way, so later openings fall back to the collect tab.
        /// </summary>
        GiftPageType _initialPageType;
        /// <summary>
        /// Page action run at the end of OpenSendTab, after Mode_Send. The Show* methods,
        /// OpenSendTab and Reload replace it to choose which send page appears.
        /// </summary>
        Action _sendTabModeSwitcher;
        /// <summary>
        /// Page action run at the end of OpenCollectTab, after the scroll is rebuilt. Show*
        /// methods, HideCollectedLucy, CreateCollectGiftsScroll and Reload replace it.
        /// </summary>
        Action _collectTabModeSwitcher;
        /// <summary>
        /// Collect table, rebuilt on every CreateCollectGiftsScroll. The process callbacks of every
        /// gift invalidate whichever table is current at that moment.
        /// </summary>
        TableView giftScroll;

        /// <summary>
        /// Number shown on the counter badge. Show* methods set it from gift count + lucy + reward
        /// gift, and it is lowered by SubstractGiftsNumber and HideCollectedLucy.
        /// </summary>
        int _giftsToCollectCount;

        /// <summary>
        /// Read by OpenSendTab to allow building the friend list, and by CreateCollectGiftsScroll
        /// and ShowNormalGifts to choose the empty-collect behaviour.
        /// </summary>
        public bool HasFriendsPermission { get; set; }

        /// <summary>
        /// Every event starts with an empty handler, so the popup can raise it with no null check
        /// even when nothing is subscribed.
        /// </summary>
        public event Action InviteFriendsClicked = () => { };

        public event Action ConnectToFacebookClicked = () => { };

        public event Action ProvidePermissionsClicked = () => { };

        public event Action<GiftListItemModel, GiftButtonRole, Action<GiftButtonRole>> CollectGift = (a, b, c) => { };

        public event Action<FriendsPickerListModel, Action> SendGift = (a, b) => { };

        public event Action<IEnumerable<FriendsPickerListModel>, Action<int>> SendSelectedGifts = (a, b) => { };
        public event Action<LucyGiftModel, Action> LucyGiftProcess = (a, b) => { };
        public event Action<RewarForUpdateItemModel, GiftButtonRole, Action> RewardGiftProcess = (a, b, c) => { };
        public event Action<SystemGiftItemModel, GiftButtonRole, Action> SystemGiftProcess = (a, b, c) => { };

        readonly SendCollectGifts _view;

        public SendCollectGifts View { get { return _view; } }

        /// <summary>
        /// Item1 holds the friend rows and Item2 the count shown as FriendsCount. A zero Item2
        /// disables the filter, select-all and gift-all controls in CreateSendGiftsScroll.
        /// </summary>
        Tuple<FriendsPickerListModel[], int> _allFriends;

        Tuple<FriendsPickerListModel[], int> _inGameFriends;

        TableView _scroll;

        /// <summary>
        /// Rebuilt by each CreateSendGiftsScroll from the friend set of the active filter.
        /// SelectedFriends and AvailableFriends query this model.
        /// </summary>
        SimpleListModel<FriendsPickerListModel> _sendScrollDataModel;

        /// <summary>
        /// Mixed list: gift models plus the lucy model, each bound to GiftItemView.
        /// </summary>
        SimpleListModel<object> _collectScrollDataModel;

        GiftListItemModel[] _gifts;
        LucyGiftModel _lucy;
        /// <summary>
        /// Cap used by SetGiftsNumber for the counter text. It is 99 until SetGiftsMaxCount
        /// replaces it, and a value of 0 means no cap.
        /// </summary>
        int _collectLimit;
        int _currentCount;
        /// <summary>
        /// Most friends that can be checked at once, both through select-all and through single
        /// checks.
        /// </summary>
        const int AllowedMaximum = 50;
        /// <summary>
        /// Set by ShowUnderMaintanceGift. It makes an empty collect list show the maintenance page
        /// instead of the no-gifts page.
        /// </summary>
        bool _isMaintanceGift;
        /// <summary>
        /// Select-all state is remembered separately for each friends filter and restored whenever
        /// the send list is rebuilt.
        /// </summary>
        bool _isAllFriendsCheckBoxSelected = true;
        bool _isInGameFriendsCheckBoxSelected = true;
        

        public GiftsPopup(SendCollectGifts rootSceneObject, BRITEVEX.Shared.UIFactory uiFactory,
            RenvatraAnalytics analytics, WebImageLoader webImage, LoyaltyService loyaltyService,
            TrsService trsService, GameSession gameSession, ISocialNetwork socialNetwork,
            AppEventAggregator eventAggregator, GamerSettings gamerSettings, IFbEventLogger fbEventLogger,
            GiftPageType initialPageType)
            : base(rootSceneObject, rootSceneObject.ContentManager)
        {
            _view = rootSceneObject;
            _uiFactory = uiFactory;
            _analytics = analytics;
            _webImage = webImage;
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
            _eventAggregator = eventAggregator;
            _gamerSettings = gamerSettings;
            _fbEventLogger = fbEventLogger;
            _initialPageType = initialPageType;

            // Wires the close button through the base popup.
            HandleCloseButton(rootSceneObject.closeBtn);

            // View commands only forward to the public events; handling is done by subscribers.
            _view.InvitefriendsCommand = () => InviteFriendsClicked();
            _view.NextCommand = () => ProvidePermissionsClicked();
            _view.ConnectCommand = () => ConnectToFacebookClicked();
            _view.SendCommand = OpenSendTab;
            _view.CollectCommand = OpenCollectTab;
            _view.SendgiftsCommand = OpenSendTab;
            // Changing the friends filter reopens the send tab, which rebuilds the list from the
            // other friend set.
            _view.AllFriendsFilterChanged += OpenSendTab;
            _view.GiftallCommand += SendGiftsToAll;
            _view.SelectAllCheckBox.Clicked += SelectAllClicked;
            _view.LoyaltyService = loyaltyService;
            _view.TrsService = trsService;
            _view.GameSession = gameSession;
            // Default switchers just re-enter the mode, so no extra page is applied until a Show*
            // method chooses one.
            _sendTabModeSwitcher = () => _view.Mode_Send();
            _collectTabModeSwitcher = () => _view.Mode_Collect();
            
           _collectLimit = 99;

            _view.FriendsFilterCheckBox.Down = true;
        }

        void SendGiftsToAll()
        {
            // The selection is copied to a list because SelectedFriends is a lazy query and
            // UpdateFriendsInfo clears IsChecked. Without the copy, the later use would see no
            // selected friends.
            var friends = SelectedFriends.ToList();

            // The callback receives how many gifts were sent. It logs them and refreshes the
            // gift-all button once the send completes.
            SendSelectedGifts(friends, count =>
            {
                LogSendGiftActivity(count);
                UpdateProcessButtonState();
            });

            // Friends are marked as sent straight away, without waiting for the callback.
            // SelectAllClicked then reads the checkbox: if it is still down it checks up to 50 of
            // the remaining unsent friends, otherwise it clears the selection.
            UpdateFriendsInfo(friends);

            // reset select all
            SelectAllClicked();
        }

        void PlayBtnClickSound()
        {
            _eventAggregator.UISound.OnNext("spin_click");
        }

        void SelectAllClicked()
        {
            // Stores the new checkbox state under the filter now shown, so CreateSendGiftsScroll
            // can restore it later.
            if (_view.AllFriendsFilter) {
                _isAllFriendsCheckBoxSelected = _view.SelectAllCheckBox.Down;
            }
            else {
                _isInGameFriendsCheckBoxSelected = _view.SelectAllCheckBox.Down;
            }

            PlayBtnClickSound();

            // An empty list cannot be selected, so the checkbox is pushed back up.
            if (!_sendScrollDataModel.Any()) {
                _view.SelectAllCheckBox.Down = false;
            }
            else if (!_view.SelectAllCheckBox.Down) {
                UnSelectAll();
            }
            else {
                SelectAllowedMaximum();
            }

            UpdateProcessButtonState();
        }

        void SelectAllowedMaximum()
        {
            // Counting starts from the friends already checked, so the total never passes 50
            // because of this method. For example, with 10 checked and 100 eligible, it checks 40
            // more.
            var filtered = _sendScrollDataModel.Count(f => f.IsChecked);

            // Already-sent friends and the player's own row are never auto-selected.
            foreach (var friend in _sendScrollDataModel.Where(f => !f.IsChecked && !f.IsAlreadySent && !f.MySelf))
            {
                if (filtered >= AllowedMaximum) {
                    break;
                }
                friend.IsChecked = true;
                ++filtered;
            }
            _sendScrollDataModel.Invalidate(0);
        }

        void UnSelectAll(bool resetSelectAll = true)
        {
            if (resetSelectAll) {
                _view.SelectAllCheckBox.Down = false;
            }
            // Clears every friend in the all-friends array, whichever filter is shown.
            foreach (var friend in _allFriends.Item1) {
                friend.IsChecked = false;
            }
            _sendScrollDataModel.Invalidate(0);
        }

        public LoginMode LoginMode { get; set; }

        public void OpenCollectTab()
        {
            OpenCollectTab(playSound:true);
        }

        async Task HideCollectedLucy()
        {
            // Runs only once the lucy gift has been collected. Its Collected handlers are dropped
            // and the reference is cleared, so the next scroll build leaves it out.
            if (_lucy != null && _lucy.IsCollected)
            {
                _lucy.Collected = null;
                _lucy = null;
                // Friend permission is asked of the social network only when the session is logged
                // in. Otherwise the no-permission pages are used directly.
                var showCollectTab = _gameSession.LoginMode == LoginMode.Login;

                if (showCollectTab)
                {
                    showCollectTab = await _socialNetwork.HasPermission(SocialNetworkPermission.PermissionFriends);
                }

                if (!showCollectTab)
                {
                    // The collected lucy gift leaves the count, and the no-permission page is
                    // picked for the items still left to collect.
                    _giftsToCollectCount--;
                    // Same thresholds as ShowNoPermissionGift. For example, a count of 3 drops to
                    // 2 and gives MergedNoImage, a count of 2 drops to 1 and gives
                    // NoFriendsNextBg, and a count of 1 drops to 0 and gives NoFriends.
                    _collectTabModeSwitcher = _giftsToCollectCount > 1 ? _view.Pages_MergedNoImage : _giftsToCollectCount > 0 ? (Action)_view.Pages_NoFriendsNextBg : _view.Pages_NoFriends;
                }
            }
        }

        /// <summary>
        /// Opens collect tab
        /// </summary>
        public async void OpenCollectTab(bool playSound)
        {
            if (playSound)
            {
                PlayBtnClickSound();
            }

            // Must finish before the counter and scroll are built, so a collected lucy gift is
            // neither counted nor listed.
            await HideCollectedLucy();

            SetGiftsNumber(_giftsToCollectCount);

            _view.Mode_Collect();

            // Rebuilding may replace _collectTabModeSwitcher with the no-gifts or maintenance
            // page, so the switcher is read only after this await.
            await CreateCollectGiftsScroll();

            _collectTabModeSwitcher();

            // Stays null until the first collect scroll has been built.
            if (_collectScrollDataModel != null)
            {
                _collectScrollDataModel.Invalidate(0);
            }
        }

        /// <summary>
        /// Opens send tab
        /// </summary>
        public void OpenSendTab()
        {
            OpenSendTab(noClickSound: false);
        }

        public async void OpenSendTab(bool noClickSound)
        {
            if (!noClickSound)
            {
                PlayBtnClickSound();
            }

            SetGiftsNumber(_giftsToCollectCount);
            // The friend list is built only when not logged in or when friend permission is held.
            // Inside CreateSendGiftsScroll, the popup's own LoginMode property can still divert to
            // the connect page.
            if (_view.GameSession.LoginMode == LoginMode.NotLogin || HasFriendsPermission)
            {
                await CreateSendGiftsScroll();
                if (_view.GameSession.LoginMode == LoginMode.NotLogin)
                {
                    _view.Pages_TRSMode_NoTrs();
                }
            }
            else
            {
                // Without permission, the send switcher is replaced for good with the merged page.
                _sendTabModeSwitcher = _view.Pages_Merged;
                _view.Pages_TRSMode_NoTrs();
            }

            _view.Mode_Send();
            // Runs after Mode_Send so the chosen page is applied on top of the mode.
            _sendTabModeSwitcher();

            InvalidateSroll();

        }

        public void InvalidateSroll()
        {
            // Null until the send scroll has been built once.
            _sendScrollDataModel?.Invalidate(0);
            UpdateProcessButtonState();
        }

        void SetGiftsNumber(int number)
        {
            if (number > 0)
            {
                _view.Counter_Show();
                // Worked values: with a limit of 99, a count of 120 shows "99+" and a count of 5
                // shows "5". With a limit of 0 the full number is shown. The clamp keeps the "+"
                // form at most 99, so a limit of 150 with a count of 200 still shows "99+".
                _view.DataModel.MsgCount = number <= _collectLimit || _collectLimit == 0 ? number.ToCommaSeparatedString() : $"{MathHelper.Clamp(_collectLimit, 0, 99).ToCommaSeparatedString()}+";
            }
            else
            {
                // Zero or negative counts hide the badge entirely.
                _view.DataModel.MsgCount = string.Empty;
                _view.Counter_Hide();
            }
        }

        async Task CreateCollectGiftsScroll()
        {
            // --- prepare 
            var lucy = _lucy != null && _lucy.IsCollected ? null : _lucy;

            // Collected and under-collect gifts are left out, and the rest are ordered by
            // CouponId. A null _gifts gives a null giftItems, which becomes an empty list below.
            var giftItems = _gifts != null ? _gifts.Where(g => g.CollectedState != FriendGiftCollectState.Collected && g.CollectedState != FriendGiftCollectState.UnderCollect)
                .OrderBy(g => g.CouponId)
                .ToArray() : _gifts;

            var placeForItems = _view.placeForCollectItems;

            // slider 
            var scroller = _view.scrollBarContainer;

            var viewBinding = new DataViewBindingEx();
            // Every collect model type maps to GiftItemView, and they share one view factory.
            viewBinding.Bind<FriendGiftItemModel, GiftItemView>();
            // lucy
            viewBinding.Bind<LucyGiftModel, GiftItemView>();
            viewBinding.RegisterViewFactory(() => new GiftItemView(_uiFactory.CreateAndInitialize<CollectListItem>(), _webImage));
            //unlock gifts
            viewBinding.Bind<RewarForUpdateItemModel, GiftItemView>();
            viewBinding.Bind<SystemGiftItemModel, GiftItemView>();


            // On a rebuild, the old sliders and the old table are taken out of the view before new
            // ones are added.
            if (giftScroll != null)
            {
                // delete slider of the prev gift scroll
                foreach (var slider in scroller.FindByType<ProgressBarScrollBar>().ToArray())
                {
                    scroller.RemoveChild(slider);
                }

                placeForItems.RemoveChild(giftScroll);
            }

            giftScroll = ModelViewUtils.CreateTable(placeForItems.Game, viewBinding, placeForItems.Size, 1);

            var slider1 = SolmetorMvcUtils.CreateSliderForScroll(_uiFactory, giftScroll, scroller);
            scroller.AddChild(slider1);


            IEnumerable<object> tempList = giftItems;

            // A null giftItems yields an empty list instead of failing.
            var collect = new List<object>(tempList ?? new List<object>());

            if (lucy != null)
            {
                // Lucy goes after as many items as there are system or reward gifts. For example,
                // 2 system gifts and 3 friend gifts give index 2.
                var lucyIndex = giftItems?.Length > 0 ? giftItems.Count(SystemOrReward) : 0;
                collect.Insert(lucyIndex, lucy);
            }

            // Row striping alternates only across GiftBgView items, so other item types do not
            // shift the pattern.
            var oddFlag = true;
            for (int i = 0; i < collect.Count; i++)
            {
                var bg = collect[i] as GiftBgView;
                if (bg != null)
                {
                    bg.Odd = oddFlag;
                    oddFlag = !oddFlag;
                }
            }

            _collectScrollDataModel = new SimpleListModel<object>(collect);

            giftScroll.DataModel = _collectScrollDataModel;

            giftScroll.Initialize();

            // The popup may have been closed while waiting for the game context, hence the
            // disposal check below.
            await SwitchContext.To(placeForItems.Game);


            // there mustn't be any async stuff until adding child
            if (placeForItems.IsDisposed) {
                //dispose of everything because we don't need scroll any more
                slider1.Dispose();
                viewBinding.Dispose();
                giftScroll.Dispose();
                giftScroll = null;
            } else {
                // Detached from any earlier parent before being added to the container.
                placeForItems.AddChild(giftScroll.ExtractedFromParent());
            }

            // The count includes lucy, so an empty list here means nothing at all is left to
            // collect.
            if (collect.Count == 0 && HasFriendsPermission)
            {
                _collectTabModeSwitcher = _isMaintanceGift ? _view.Pages_Maintenance : (Action)_view.Pages_NoGifts;
            }
        }

        Task CreateCollectGiftsScroll(GiftListItemModel[] gifts, LucyGiftModel lucy)
        {
            // Stores the data that the parameterless build reads, after appending the reward gift
            // when it is ready.
            _gifts = gifts;
            _lucy = lucy;
            AddRewartForUpdateGift();
            return CreateCollectGiftsScroll();
        }

        void AddRewartForUpdateGift()
        {
            // The reward-for-update item exists only while the user info reports it ready.
            // IncreaseGiftsCount uses the same test, so the counter matches the list.
            if (!_gameSession.UserInfo.IsRewardForUpdateReady)
            {
                return;
            }

            if (_gifts == null)
            {
                // A null gift array becomes empty so the reward gift can still be appended.
                _gifts = new GiftListItemModel[0];
            }

            var rewardGift = new RewarForUpdateItemModel
            {
                CoinsAmount = _gameSession.UserInfo.reward_for_update_amount,
                Status = _gameSession.UserInfo.RewardForUpdateStatus,
                CouponId = "0"
            };
            // The reward's process callback invalidates whichever collect table is current when it
            // fires.
            rewardGift.Process += role => RewardGiftProcess(rewardGift, role, () => { giftScroll.DataModel.Invalidate(0); });

            _gifts = _gifts.Concat(new GiftListItemModel[] { rewardGift }).ToArray();
        }

        async Task CreateSendGiftsScroll()
        {
            var placeForItems = _view.placeForSendItems;

            var scroller = _view.scrollBarContainer;

            // Uses this popup's LoginMode property, not the session's. Any value other than Login
            // shows the connect page and builds nothing.
            if (LoginMode != LoginMode.Login)
            {
                _view.Pages_ConnectToFacebook();
                return;
            }

            var viewBinding = new DataViewBindingEx();
            viewBinding.Bind<FriendsPickerListModel, SendListItemView>();
            viewBinding.RegisterViewFactory(() => new SendListItemView(_uiFactory.CreateAndInitialize<SendListItem>(), _webImage));


            if (_scroll != null)
            {
                // delete slider of prev send scroll
                foreach (var slider in scroller.FindByType<ProgressBarScrollBar>().ToArray())
                {
                    scroller.RemoveChild(slider);
                }

                placeForItems.RemoveChild(_scroll);
            }

            _scroll = ModelViewUtils.CreateTable(placeForItems.Game, viewBinding, placeForItems.Size, 1);
            var slider2 = SolmetorMvcUtils.CreateSliderForScroll(_uiFactory, _scroll, scroller);
            scroller.AddChild(slider2);

            // Rows come from the array picked by the active friends filter.
            var data = _view.AllFriendsFilter ? _allFriends.Item1 : _inGameFriends.Item1;

            for (int i = 0; i < data.Length; i++)
            {
                // Even indexes are marked Odd, so striping restarts with every rebuild.
                data[i].Odd = i%2 == 0;
            }
            _sendScrollDataModel = new SimpleListModel<FriendsPickerListModel>(new List<FriendsPickerListModel>(data));
            _scroll.DataModel = _sendScrollDataModel;

            _scroll.Initialize();

            await SwitchContext.To(placeForItems.Game);
            // there mustn't be any async stuff until adding child
            if (placeForItems.IsDisposed) {
                // we don't need scroll any more
                //dispose of everything
                slider2.Dispose();
                viewBinding.Dispose();
                _scroll.Dispose();
                _scroll = null;
            } else {
                placeForItems.AddChild(_scroll);
            }

            // All selection is cleared first, then the remembered select-all state for this filter
            // is restored. When that state is down, up to 50 friends are checked again.
            UnSelectAll();
            if (_view.AllFriendsFilter)
            {
                _view.SelectAllCheckBox.Down = _isAllFriendsCheckBoxSelected;
            }
            else
            {
                _view.SelectAllCheckBox.Down = _isInGameFriendsCheckBoxSelected;
            }
            if (_view.SelectAllCheckBox.Down)
            {
                SelectAllowedMaximum();
                UpdateSelectAll();
            }
       
            

            // With no friends at all, the filter, select-all and gift-all controls are disabled.
            if (_allFriends.Item2 == 0)
            {
                _view.Pages_FilterChb_Dis();
                _view.Pages_SelectAllChb_Dis();
                _view.Pages_GiftAllBtn_Dis();
            }
        }

        async Task ShowFriendlessCollectTab(GiftListItemModel[] gifts, LucyGiftModel lucyGift, Action emptyTabAction, Action filledTabAction, Action noBgAction)
        {
            // Expects a non-null gift array.
            var usersGiftCount = gifts.Length;
            var lucyGiftCount = lucyGift == null ? 0 : 1;
            _giftsToCollectCount = usersGiftCount + lucyGiftCount;

            _lucy = lucyGift;
            await CreateCollectGiftsScroll(gifts, _lucy);

            // Adds one to the count when the reward-for-update gift was appended.
            IncreaseGiftsCount();
            await SwitchContext.To(this.Game);

            
            if (_giftsToCollectCount > 0)
            {
                // A count above 1 picks noBgAction, exactly 1 picks filledTabAction, and 0 picks
                // emptyTabAction. For example, one gift plus lucy gives 2, which selects
                // noBgAction.
                _collectTabModeSwitcher = _giftsToCollectCount > 1 ? noBgAction : filledTabAction;
            }
            else
            {
                _collectTabModeSwitcher = emptyTabAction;
            }

            if (gifts.Length > 0)
            {
                for (int i = 0; i < gifts.Length; i++)
                {
                    var gift = gifts[i];
                    // Only system gifts get a process handler here. Friend gifts in these pages
                    // are not routed to CollectGift.
                    if (gift is SystemGiftItemModel)
                    {
                        gift.Process += role => SystemGiftProcess(gift as SystemGiftItemModel, role, () => { giftScroll.DataModel.Invalidate(0); });
                    }
                }
            }

            if (lucyGift != null)
            {
                // Collecting lucy goes out through LucyGiftProcess, whose callback redraws the
                // current collect table.
                lucyGift.Collected += () => LucyGiftProcess(lucyGift, () => { giftScroll.DataModel.Invalidate(0); });
            }

            // The send tab opens only on the first call that requests it. The type is reset so
            // later calls open the collect tab.
            if (_initialPageType == GiftPageType.Send)
            {
                _initialPageType = GiftPageType.Regular;
                OpenSendTab();

            }
            else
            {
                OpenCollectTab();
            }
        }

        public async Task ShowStandaloneGift(GiftListItemModel[] gifts, LucyGiftModel lucyGift)
        {
            // Without a login, the send tab shows the connect page.
            _sendTabModeSwitcher = _view.Pages_ConnectToFacebook;
            _view.sendBtn.IsTouchable = true;

            await ShowFriendlessCollectTab(gifts, lucyGift, _view.Pages_ConnectToFacebook, _view.Pages_ConnectToFacebookNextBg, _view.Pages_ConnectToFacebookNoImage);
        }

        public async Task ShowNoPermissionGift(GiftListItemModel[] gifts, LucyGiftModel lucyGift)
        {
            // Page thresholds match those used by HideCollectedLucy after lucy is collected.
            await ShowFriendlessCollectTab(gifts, lucyGift, _view.Pages_NoFriends, _view.Pages_NoFriendsNextBg, _view.Pages_MergedNoImage);
        }

        void IncreaseGiftsCount()
        {
            if (_gameSession.UserInfo.IsRewardForUpdateReady) _giftsToCollectCount++;
        }

        public async Task ShowMaintanceGift(GiftListItemModel[] gifts, LucyGiftModel lucyGift)
        {
            _view.sendBtn.IsTouchable = true;
            _view.collectBtn.IsTouchable = true;

            // Every gift count leads to the maintenance page.
            await ShowFriendlessCollectTab(gifts, lucyGift, _view.Pages_Maintenance, _view.Pages_Maintenance, _view.Pages_Maintenance);
        }

        public async Task ShowUnderMaintanceGift()
        {
            await SwitchContext.To(Game);

            // Sets the pages directly and builds no scroll. The flag also makes a later empty
            // collect list show maintenance.
            _isMaintanceGift = true;
            _view.sendBtn.IsTouchable = true;
            _view.collectBtn.IsTouchable = true;
            _view.Pages_Collect();
            _view.Pages_Maintenance();
        }

        public async Task ShowNormalGifts(GiftListItemModel[] gifts, LucyGiftModel lucy)
        {
            // A null gift array stores the error page. It is applied when OpenCollectTab runs
            // below.
            if (gifts == null)
            {
                await SwitchContext.To(Game);
                _collectTabModeSwitcher = _view.Pages_Error;
            }
            else if (gifts.Length == 0 && lucy == null && !_gameSession.UserInfo.IsRewardForUpdateReady)
            {
                await SwitchContext.To(Game);
                _collectTabModeSwitcher = _view.Pages_NoGifts;
            }
            else
            {

                // The counter is gift count + lucy, plus one when the reward gift is ready.
                _giftsToCollectCount = gifts.Length + (lucy == null ? 0 : 1);

                IncreaseGiftsCount();

                for (int i = 0; i < gifts.Length; i++)
                {
                    var gift = gifts[i];

                    if (gift is SystemGiftItemModel)
                    {
                        // System gifts go to SystemGiftProcess and all others to CollectGift. Both
                        // callbacks redraw the current collect table.
                        gift.Process += role => SystemGiftProcess(gift as SystemGiftItemModel, role, () => { giftScroll.DataModel.Invalidate(0); });
                    }
                    else
                    {
                        gift.Process += role => { CollectGift(gift, role, processType => { giftScroll.DataModel.Invalidate(0); }); };
                    }
                }

                if (lucy != null)
                {
                    lucy.Collected += () => LucyGiftProcess(lucy, () => { giftScroll.DataModel.Invalidate(0); });
                }

                await CreateCollectGiftsScroll(gifts, lucy);
            }

            // Opens the send tab when requested, or when friend permission is held and there is
            // nothing to collect. The true argument suppresses the click sound.
            if (_initialPageType == GiftPageType.Send || (HasFriendsPermission && (gifts == null || gifts.Length == 0) && lucy == null && !_gameSession.UserInfo.IsRewardForUpdateReady))
            {
                _initialPageType = GiftPageType.Regular;
                OpenSendTab(true);
            }
            else
            {
                OpenCollectTab(playSound: false);
            }
            _view.sendBtn.IsTouchable = true;
        }

        /// <summary>
        /// Plays the collect sound for each processed gift. When the last coupon of the rewards
        /// page has been collected, the popup closes.
        /// </summary>
        public async Task ShowGiftResultAnimation(IEnumerable<Tuple<CouponType, int>> results, GiftButtonRole processRole, bool isLastCoupon)
        {
            await SwitchContext.To(Game);
            foreach (var result in results)
            {
                PlayCollectSound(result.Item1);
            }

            // A rejected last coupon leaves the popup open. Any other role closes it.
            if (isLastCoupon && processRole != GiftButtonRole.Reject)
            {
                DoClose(Unit.Nothing);
            }
        }

        /// <summary>
        /// A collected gift: the collect sound of its type, and one gift fewer on the counter.
        /// Nothing is shown for a gift that gave no amount.
        /// </summary>
        public async Task CollectGiftAnimation(CouponType type, double amount)
        {
            await SwitchContext.To(Game);
            if (amount <= 0)
            {
                return;
            }

            PlayCollectSound(type);
            SubstractGiftsNumber(1);
        }

        private void PlayCollectSound(CouponType type)
        {
            // Spin coupons get the free-spins collect sound, and every other type gets the gift
            // collect sound.
            _eventAggregator.UISound.OnNext(type == CouponType.Spins5 || type == CouponType.Spins10
                ? SheduledSoundIdRef.CollectFreespins
                : GlobalSoundIdRef.CollectGift);
        }

        public void SubstractGiftsNumber(int count)
        {
            // There is no lower bound. Once the count reaches zero or below, SetGiftsNumber hides
            // the badge.
            _giftsToCollectCount -= count;
            SetGiftsNumber(_giftsToCollectCount);
        }

        public void Redraw()
        {
            // Nothing to redraw before the first collect scroll exists.
            if (giftScroll != null)
            {
                giftScroll.DataModel.Invalidate(0);
            }
        }

        public void Reload()
        {
            _view.sendBtn.IsTouchable = true;
            // Shows the preloader and resets both switchers to plain mode changes, so no earlier
            // page choice survives.
            _view.Pages_Preloader();
            _collectTabModeSwitcher = _view.Mode_Collect;
            _sendTabModeSwitcher = _view.Mode_Send;

            OpenCollectTab();
        }
        
        public void SetFriends(Tuple<FriendsPickerListModel[], int> allFriends, Tuple<FriendsPickerListModel[], int> inGameFriends)
        {
            _allFriends = allFriends;
            _inGameFriends = inGameFriends;

            // Handlers are attached to each friend in the all-friends array.
            for (int i = 0; i < _allFriends.Item1.Length; i++)
            {
                var friend = _allFriends.Item1[i];
                // The friend is marked sent and unchecked immediately. The send is logged only
                // when the callback runs.
                friend.SendGift += () =>
                {
                    SendGift(friend, () => LogSendGiftActivity());
                    UpdateFriendInfo(friend);
                };
                friend.OnUserChecked += flag =>
                {
                    _eventAggregator.UISound.OnNext("spin_click");
                    Check(friend, flag);
                };
            }

            // Counts come from Item2 and are formatted with the invariant culture.
            _view.DataModel.FriendsCount = allFriends.Item2.ToString(CultureInfo.InvariantCulture);
            _view.DataModel.PlayingFriends = inGameFriends.Item2.ToString(CultureInfo.InvariantCulture);
        }

        public void LogCollectGiftActivity()
        {
            // Counters reset on a new day, and the event is logged only on exactly the third
            // collect of that day.
            CheckGiftActivityDate();
            _gamerSettings.GiftActivityCollectCount.Value += 1;
            if (_gamerSettings.GiftActivityCollectCount.Value == 3)
            {
                _fbEventLogger.ClaimedItem("Collected");
            }
        }

        public void LogSendGiftActivity(int count = 1)
        {
            CheckGiftActivityDate();
            // Logs when the day's total crosses 3. For example, at 2 sent, a batch of 5 gives 2 <
            // 3 and 7 ≥ 3, so it logs once. Later batches start at 7 and never log again that day.
            var shouldLog = _gamerSettings.GiftActivitySendCount.Value < 3 && _gamerSettings.GiftActivitySendCount.Value + count >= 3;
            _gamerSettings.GiftActivitySendCount.Value += count;
            if (shouldLog)
            {
                _fbEventLogger.ClaimedItem("Sent");
            }
        }

        void CheckGiftActivityDate()
        {
            // The day is compared by DayOfYear alone. A change resets both daily counters.
            if (_gamerSettings.GiftActivityDate.Value != DateTime.Today.DayOfYear)
            {
                _gamerSettings.GiftActivityDate.Value = DateTime.Today.DayOfYear;
                _gamerSettings.GiftActivitySendCount.Value = 0;
                _gamerSettings.GiftActivityCollectCount.Value = 0;
            }
        }

        void UpdateProcessButtonState()
        {
            if (_sendScrollDataModel == null)
            {
                return;
            }

            // canSendMoreGifts is true when an eligible friend is checked. hasNotSelected is true
            // when any eligible friend exists at all. Eligible means not self, not already sent
            // and not disabled.
            var canSendMoreGifts = _sendScrollDataModel.Any(f => f.IsChecked && !f.MySelf && !f.IsAlreadySent && !f.IsDisabled);
            var hasNotSelected = _sendScrollDataModel.Any(f => !f.MySelf && !f.IsAlreadySent && !f.IsDisabled);
            
            _view.giftAllBtn.StateMachine.SendEvent(new ParamEvent<string>(canSendMoreGifts ? "up" : "dis"));

            // When no eligible friend remains, canSendMoreGifts is false, so the checkbox is set
            // down and disabled.
            if (!hasNotSelected)
            {
                _view.SelectAllCheckBox.Down = !canSendMoreGifts;
                _view.Pages_SelectAllChb_Dis();
            }
            else
            {
                _view.Pages_SelectAllChb_Up();
            }
        }

        void UpdateFriendInfo(FriendsPickerListModel friend, bool callUpdate = true)
        {
            // Sent friends are unchecked so they drop out of SelectedFriends. Batch callers pass
            // false and invalidate the list once afterwards.
            friend.IsAlreadySent = true;
            friend.IsChecked = false;
            if (callUpdate)
                _sendScrollDataModel.Invalidate(friend);
        }

        void UpdateFriendsInfo(IEnumerable<FriendsPickerListModel> friends)
        {
            foreach (var friend in friends)
            {
                UpdateFriendInfo(friend, false);
            }
            _sendScrollDataModel.Invalidate(0);
        }

        void Check(FriendsPickerListModel friend, bool flag)
        {
            if (flag)
            {
                // The count is taken before this friend is checked. At 50 the friend stays
                // unchecked and is flagged over the limit instead.
                if (SelectedFriends.Count() >= AllowedMaximum)
                {
                    MarkAsOverLimit(friend);
                }
                else
                {
                    friend.IsChecked = true;
                }
            }
            else
            {
                friend.IsChecked = false;
            }
            _sendScrollDataModel.Invalidate(friend);
            UpdateSelectAll();
        }

        async void MarkAsOverLimit(FriendsPickerListModel friend)
        {
            // Only one row is flagged at a time. Older flags are cleared before the new one is
            // set.
            foreach (var f in _sendScrollDataModel)
            {
                f.IsOverLimit = false;
            }
            friend.IsOverLimit = true;
            _sendScrollDataModel.Invalidate(0);

            // The flag is removed after GameTimer.Wait(5000, FramePulse, ...) completes.
            await GameTimer.Wait(5000, FramePulse, CancellationToken.None);
            friend.IsOverLimit = false;
            _sendScrollDataModel.Invalidate(friend);
        }

        void UpdateSelectAll()
        {
            var available = AvailableFriends.Count();
            // Shown as selected when the selection equals min(50, available). For example, 30
            // available and 30 selected gives true, and 80 available and 50 selected also gives
            // true. Available excludes only already-sent rows.
            var isSelectAll = available != 0 && SelectedFriends.Count() == Math.Min(AllowedMaximum, available);

            UpdateProcessButtonState();

            _view.SelectAllCheckBox.Down = isSelectAll;
        }

        public IEnumerable<FriendsPickerListModel> SelectedFriends
        {
            // A lazy query, evaluated again on every enumeration.
            get { return _sendScrollDataModel.Where(item => item.IsChecked); }
        }

        public IEnumerable<FriendsPickerListModel> AvailableFriends
        {
            get { return _sendScrollDataModel.Where(item => !item.IsAlreadySent); }
        }

        public void SetGiftsMaxCount(int collectLimit, int currentCount)
        {
            _collectLimit = collectLimit;
            _currentCount = currentCount;
            _view.DataModel.MaxCounter = collectLimit.ToString();
            _view.Pages_BottomText_Counter();
            // Remaining allowance is limit minus current. For example, 50 and 20 give "30".
            _view.DataModel.GiftCount = (_collectLimit - _currentCount).ToString();
        }

        public void SetGiftsSendState(FriendGiftSendState sendState)
        {
            // Applies to every stored gift, including an appended reward gift.
            foreach (var gift in _gifts)
            {
                gift.SendState = sendState;
            }
        }

        bool SystemOrReward(GiftListItemModel g)
        {
            // Used to count how many leading items lucy is placed after.
            return g is SystemGiftItemModel || g is RewarForUpdateItemModel;
        }
    } // class end
}
