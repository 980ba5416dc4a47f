/*
 * Runs a popup in which the user ticks up to AllowedMaximum friends, searches them by name, and
 * can send to the ticked ones or send a single invite per row. Friends arrive through SetPopupData
 * or UpdateFields. Each stores the full list, builds a lowercase name prefix tree and a row model,
 * then creates the TableView asynchronously. Search text is looked up in the tree, and the matches
 * replace the row model; selection counts and the select-all checkbox follow the rows currently
 * shown. UpdateProgress drops friends whose ids were processed and rebuilds the tree and rows.
 * Most members read _dataModel directly, so one of the two loading methods has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Graphics;
using Evtero.MVC;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;

using SF.Common;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;

using BRITEVEX.Shared;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Utils;

using SOLMETOR.UI.Controls;

namespace UI.Common
{
    public class FriendsPickerPopup : Popup<Unit>
    {
        /// <summary>
        /// Upper bound on ticked friends. OnChecked and SelectAllowedMaximum enforce it, and
        /// UpdateSelectAllButtonState uses it to decide when select-all counts as complete.
        /// </summary>
        private const int AllowedMaximum = 50;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscriber does not
        /// throw.
        /// </summary>
        public event Action ProcessButtonClicked = () => { };
        public event Action<FriendsPickerListModel> SendFriendClicked = a => {};
        private readonly UIFactory _uiFactory;
        private readonly WebImageLoader _webImageLoader;
        private readonly AppEventAggregator _appEventAggregator;
        private const string SearchWatermark = "Search friends";
        /// <summary>
        /// Rows currently shown, either all friends or the search result; selection counts read
        /// this, not _allFriends.
        /// </summary>
        private WrappedListModel<object> _dataModel;
        private readonly WatermarkBehavior _watermarkBehavior;
        /// <summary>
        /// Set only by the two loading methods; UpdateProgress leaves it as is, so Show keeps
        /// deciding from the initial count.
        /// </summary>
        private int _allFriendsCount;
        /// <summary>
        /// Null until CreateScroll finishes, and stays unset if the placement was disposed before
        /// that.
        /// </summary>
        private TableView _scroll;
        /// <summary>
        /// Full unfiltered list; it shrinks only in UpdateProgress, and _tree is rebuilt each time
        /// it is replaced.
        /// </summary>
        private FriendsPickerListModel[] _allFriends;
        private PrefixTree<FriendsPickerListModel> _tree;
        private FriendsPicker _popup;

        public FriendsPickerPopup(FriendsPicker rootSceneObject, UIFactory uiFactory, WebImageLoader webImageLoader, AppEventAggregator appEventAggregator)
            : base(rootSceneObject, rootSceneObject.ContentManager)
        {
            _uiFactory = uiFactory;
            _webImageLoader = webImageLoader;
            _appEventAggregator = appEventAggregator;
            _popup = rootSceneObject;

            _popup.CloseBtn.Clicked += ClosePopup;
            _watermarkBehavior = new WatermarkBehavior(_popup.FindName, SearchWatermark);
            _popup.PlayingFriendsChb.Clicked += OnSelectAllClicked;
            _popup.FindName.EditedLine.TextChanged += OnSearchTextInput;
            _popup.DeleteBtn.Clicked += OnClearTextboxClicked;
            _popup.GiftAllBtn.Clicked += OnProcessButtonClicked;
        }

        public override void Accept() {}
        private void OnProcessButtonClicked()
        {
            _appEventAggregator.UISound.OnNext("spin_click");

            ProcessButtonClicked();

            // Handlers have already run, so this sees the list they leave. If the offset is now
            // past the content, the view scrolls to the last page: content 300 tall in a 400 view
            // gives -100, clamped to 0.
            if (_scroll.ContentOffset.Y > _scroll.ContentSize.Height)
            {
                int newOffset = _scroll.ContentSize.Height - _scroll.Size.Height;
                _scroll.ScrollTo(new Vector2D(_scroll.ContentOffset.X, newOffset < 0 ? 0 : newOffset));
            }

            // With select-all ticked, the list is also returned to the top unless the offset is
            // already within 1e-05 of zero.
            if (_popup.PlayingFriendsChb.Down && Math.Abs(_scroll.ContentOffset.Y) > 1e-05f)
            {
                _scroll.ScrollTo(new Vector2D(_scroll.ContentOffset.X, 0));
            }
        }

        public IEnumerable<FriendsPickerListModel> SelectedFriends
        {
            get { return _dataModel.OfType<FriendsPickerListModel>().Where(f=>f.IsChecked); }
        }

        private bool IsTextFilterExists
        {
            get { return !String.IsNullOrEmpty(_popup.FindName.EditedLine.Text); }
        }

        private void OnSelectAllClicked()
        {
            _appEventAggregator.UISound.OnNext("spin_click");

            // Down has already flipped with the click. An empty list forces it back off; otherwise
            // its new value decides between clearing and filling the selection.
            if (!_dataModel.OfType<FriendsPickerListModel>().Any())
            {
                _popup.PlayingFriendsChb.Down = false;
            }
            else if (!_popup.PlayingFriendsChb.Down)
            {
                UnSelectAll();
            }
            else
            {
                SelectAllowedMaximum();
            }

            UpdateProcessButtonState();
        }

        private void OnClearTextboxClicked()
        {
            _watermarkBehavior.HideKeyboard();
            _popup.FindName.EditedLine.Text = String.Empty;
            _popup.FindName.EditedLine.Mode = EditedLineMode.Captionate;
            ApplyFilter();
        }

        private void OnSearchTextInput(string searchString)
        {
            // With no row model yet or blank text, the full list is set first (SetFriendsList does
            // nothing while _dataModel is null); ApplyFilter then runs either way.
            if(_dataModel == null || String.IsNullOrWhiteSpace(searchString))
            {
                SetFriendsList(_allFriends);
            }
            ApplyFilter();
        }

        private void ApplyFilter(bool resetSelectAll = true)
        {
            if (_allFriends == null)
            {
                return;
            }

            if (!IsTextFilterExists)
            {
                SetFriendsList(_allFriends);
            }
            else
            {
                // A filtered result is shown from the top, and select-all is re-evaluated against
                // the filtered rows.
                FriendsPickerListModel[] friendsToDisplay = GetFilteredFriends();
                SetFriendsList(friendsToDisplay);
                UpdateSelectAllButtonState();
                ResetScroll();
            }

            UpdateProcessButtonState();
        }

        private void ResetScroll()
        {
            _scroll.ContentOffset = Vector2D.Zero;
        }
        
        private FriendsPickerListModel[] GetFilteredFriends()
        {
            if (_tree == null)
            {
                return new FriendsPickerListModel[0];
            }

            // FindName.Text is lowercased to match the lowercase keys BuildTree inserts; a null
            // result from Find is treated as no match.
            IEnumerable<FriendsPickerListModel> friends = _tree.Find(_popup.FindName.Text.ToLowerInvariant());

            if (friends == null)
            {
                return new FriendsPickerListModel[0];
            }

            // A friend is stored under several keys, so it can come back more than once: "ann ann"
            // is inserted as "ann ann" and "ann", and the query "ann" reaches both.
            return friends.Distinct().ToArray();
        }

        private void OnChecked(FriendsPickerListModel friend, bool isChecked)
        {
            _appEventAggregator.UISound.OnNext("spin_click");

            if (isChecked)
            {
                // SelectedFriends counts only ticked friends among the shown rows. At the limit
                // the tick is refused and the row is flagged instead.
                if (SelectedFriends.Count() < AllowedMaximum)
                {
                    friend.IsChecked = true;
                }
                else
                {
                    MarkAsOverLimit(friend);
                }
            }
            else
            {
                friend.IsChecked = false;
            }

            UpdateSelectAllButtonState();
            UpdateProcessButtonState();
            // Re-rendering the row makes its checkbox show the model value, which undoes the
            // visual tick when it was refused.
            _dataModel.Invalidate(friend);
        }

        private async void MarkAsOverLimit(FriendsPickerListModel friend)
        {
            // Clearing the flag on every shown row first means only this friend displays the
            // over-limit info.
            foreach (FriendsPickerListModel f in _dataModel.OfType<FriendsPickerListModel>())
            {
                f.IsOverLimit = false;
            }
            
            friend.IsOverLimit = true;
            _dataModel.Invalidate(0);

            // After GameTimer.Wait(5000) paced by FramePulse, the flag is cleared and the row
            // refreshed again.
            await GameTimer.Wait(5000, FramePulse);

            friend.IsOverLimit = false;
            _dataModel.Invalidate(friend);
        }

        private void ClosePopup()
        {
            DoClose(Unit.Nothing);
            _popup.FindName.Game.Platform.SoftInput.Hide();
        }

        public void UpdateProgress(IEnumerable<string> processedFriends)
        {
            List<string> processed = processedFriends.ToList();
            // Ids in processed are removed from the full list; the tree is rebuilt to match and
            // the current search is re-applied.
            _allFriends = _allFriends.Where(f => !processed.Contains(f.Id)).ToArray();
            _tree = BuildTree(_allFriends);
            ApplyFilter(false);

            if (_dataModel.Any())
            {
                // With select-all still ticked, freed slots are refilled: with 60 friends and 50
                // ticked, once those 50 are processed the remaining 10 get ticked.
                if (_popup.PlayingFriendsChb.Down)
                {
                    SelectAllowedMaximum();
                }
            }
            else
            {
               _popup.PlayingFriendsChb.Down = false; 
            }       
            
            // The table is resized to the placement area after the list changes.
            _scroll.Size = _popup.PlaceItems.Size;

            UpdateProcessButtonState();
        }

        /// <summary>
        /// Each friend is keyed by its lowercased full name and by every suffix that follows a
        /// space, so a prefix search matches from the start of any word.
        /// </summary>
        private static PrefixTree<FriendsPickerListModel> BuildTree(IEnumerable<FriendsPickerListModel> data)
        {
            var tree = new PrefixTree<FriendsPickerListModel>();

            foreach (FriendsPickerListModel item in data)
            {
                string str = (item.FirstName + " " + item.LastName).ToLowerInvariant();
                tree.Insert(str, item);

                int lastIndex = -1;

                // Trace for "anna maria lee": spaces at 4 and 10 give "maria lee" and "lee", then
                // IndexOf returns -1 and the loop ends. A trailing space inserts an empty suffix.
                while ((lastIndex = str.IndexOf(' ', lastIndex + 1)) > -1)
                {
                    string suffix = str.Substring(lastIndex + 1);
                    tree.Insert(suffix, item);
                }
            }

            return tree;
        }

        public async void SetPopupData(FriendsPickerListModel[] friends, string btnTitle, bool selectAll)
        {
            // Ticks are cleared before select-all is applied, so SelectAllowedMaximum starts from
            // zero.
            foreach (FriendsPickerListModel friend in friends)
            {
                friend.IsChecked = false;
            }
            _allFriendsCount = friends.Length;
            _allFriends = friends;
            _tree = BuildTree(friends);
            _dataModel = new WrappedListModel<object>(CreateDataModel(friends));

            _popup.PlayingFriendsChb.Down = selectAll;

            if (selectAll)
            {
                SelectAllowedMaximum();
            }

            // Handlers are attached after the initial selection, and each closure captures its own
            // friend.
            foreach (FriendsPickerListModel friend in friends)
            {
                var friendCopy = friend;
                friend.OnUserChecked += flag => OnChecked(friendCopy, flag);
                friend.SendInvite += () => OnSendInvite(friendCopy);
            }

            UpdateProcessButtonState();
            _popup.Pages_SendList();
            // The table appears only when CreateScroll completes; until then _scroll is unset.
            await CreateScroll(_dataModel);
        }

        private void OnSendInvite(FriendsPickerListModel friend)
        {
            SendFriendClicked(friend);
        }

        private void SelectAllowedMaximum()
        {
            // Existing ticks count toward the limit, and unticked shown rows are filled in order:
            // 3 ticked among 60 rows adds the first 47 unticked.
            int checkedCount = _dataModel.OfType<FriendsPickerListModel>().Count(f=>f.IsChecked);

            foreach (FriendsPickerListModel friend in _dataModel.OfType<FriendsPickerListModel>().Where(f=>!f.IsChecked))
            {
                if (checkedCount >= AllowedMaximum) break;

                friend.IsChecked = true;
                checkedCount++;
            }
            
            _dataModel.Invalidate(0);
        }

        private void UnSelectAll(bool resetSelectAll = true)
        {
            if (resetSelectAll)
            {
                _popup.PlayingFriendsChb.Down = false;
            }

            // Clears ticks on all friends, including those hidden by the current search.
            foreach (FriendsPickerListModel friend in _allFriends)
            {
                friend.IsChecked = false;
            }
            _dataModel.Invalidate(0);
        }

        private void SetFriendsList(FriendsPickerListModel[] friends)
        {
            var newModel = CreateDataModel(friends);
            // The table's model is replaced only when a model exists and the rows differ, so an
            // unchanged list keeps its table state. CreateDataModel has still rewritten each
            // friend's Odd flag either way.
            if (_dataModel != null && !newModel.SequenceEqual(_dataModel))
            {
                _dataModel = new WrappedListModel<object>(newModel);
                _scroll.DataModel = _dataModel;
            }
        }

        private void UpdateProcessButtonState()
        {
            bool anyFriendChecked = _dataModel.OfType<FriendsPickerListModel>().Any(f => f.IsChecked);

            // The button's state machine receives "up" when any shown friend is ticked and "dis"
            // otherwise.
            _popup.GiftAllBtn.StateMachine.SendEvent(new ParamEvent<string>(anyFriendChecked ? "up" : "dis"));
        }

        private void UpdateSelectAllButtonState()
        {
            int allFriendsCount = _dataModel == null ? 0 : _dataModel.OfType<FriendsPickerListModel>().Count();
            // Complete means every shown friend up to the limit: 30 rows with 30 ticked or 80 rows
            // with 50 ticked both count; an empty list never does.
            bool allSelected = allFriendsCount != 0 && SelectedFriends.Count() == Math.Min(AllowedMaximum, allFriendsCount);
            _popup.PlayingFriendsChb.Down = allSelected;
        }

        private async Task<TableView> CreateScroll(WrappedListModel<object> dataModel)
        {    
            var binding = new DataViewBindingEx();
            binding.Bind<FriendsPickerListModel, FriendsPickerItemWrapper>();
            // Each FriendsPickerListModel row is shown through a FriendsPickerItemWrapper made by
            // CreateFriendsPickerItem.
            binding.RegisterViewFactory<FriendsPickerItemWrapper>(CreateFriendsPickerItem);

            var scroll = ModelViewUtils.CreateTable(_popup.PlaceItems.Game, binding, _popup.PlaceItems.Size, 1);
            var sliderForScroll = SolmetorMvcUtils.CreateSliderForScroll(_uiFactory, scroll, _popup.ScrollBarContainer);
            _popup.ScrollBarContainer.AddChild(sliderForScroll);
            scroll.DataModel = dataModel;
            scroll.Initialize();

            // Execution continues on the game's context, and the popup may have been closed while
            // waiting.
            await SwitchContext.To(_popup.PlaceItems.Game);

            // If the placement was disposed meanwhile, everything built here is disposed and null
            // is returned, leaving _scroll unset.
            if(_popup.PlaceItems.IsDisposed)
            {
                sliderForScroll.Dispose();
                binding.Dispose();
                scroll.Dispose();
                scroll = null;
            }
            else
            {
                _scroll = scroll;
                _popup.PlaceItems.AddChild(scroll);
            }

            return scroll;
        }

        private object[] CreateDataModel(FriendsPickerListModel[] friends)
        {
            var res = new List<object>();
            if (friends != null)
            {
                for (int i = 0; i < friends.Length; i++)
                {
                    // Rows at even indexes get Odd = true, so the first row is Odd. This writes to
                    // the shared friend objects.
                    friends[i].Odd = (i%2 == 0);
                    res.Add(friends[i]);
                }
            }
            return res.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            // The watermark behaviour is disposed only on explicit disposal, after the base popup.
            base.Dispose(disposing);
            if (disposing)
            {
                _watermarkBehavior.Dispose();
            }
        }

        /// <summary>
        /// Fills the list with the friends, none ticked, and completes when the list is built.
        /// </summary>
        public Task UpdateFields(FriendsPickerListModel[] friends)
        {
            // Unlike SetPopupData, this attaches no check or invite handlers, leaves IsChecked as
            // passed and does not switch page.
            _allFriendsCount = friends.Length;
            _allFriends = friends;
            _tree = BuildTree(friends);
            _dataModel = new WrappedListModel<object>(CreateDataModel(friends));
            UpdateProcessButtonState();
            return CreateScroll(_dataModel);
        }

        /// <summary>
        /// Shows the list page when there are friends to pick; otherwise the page stays as it is.
        /// </summary>
        public void Show()
        {
            if (_allFriendsCount > 0)
            {
                _popup.Pages_SendList();
            }
        }

        public void AlreadySentToAll()
        {
            _popup.Pages_Generic();
        }

        public void NoFriends()
        {
            _popup.Pages_NoFriends();
            // Besides switching page, both action controls are put into their disabled states.
            _popup.Pages_GiftAllBtn_Dis();
            _popup.Pages_PlayingFriendsChb_Dis();
        }

        private FriendsPickerItemWrapper CreateFriendsPickerItem()
        {
            // Called by the table binding for each cell it creates; every wrapper shares this
            // popup's image loader.
            return new FriendsPickerItemWrapper(_uiFactory.CreateAndInitialize<FriendsPickerItem>(), _webImageLoader);
        }
    }
}
