/*
 * Shows a popup where the user checks up to 50 friends, narrows the list by typing a name, and
 * follows send progress. SetPopupData fills _allFriends, a prefix tree of lowercase names and a
 * two-per-row list model, then builds the table asynchronously. ApplyFilter rebuilds the visible
 * list from the tree whenever a key is released. Checks come through OnChecked or the select-all
 * checkbox, both capped at ALLOWED_MAXIMUM, and every change refreshes the send button. The owner
 * handles ProcessButtonClicked and reports sent friend ids through UpdateProgress, which removes
 * them from the list and grows the progress bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.MVC;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using BRITEVEX.Shared.Utils;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;
using BRITEVEX.Shared.Gifts.Model;

namespace BRITEVEX.Shared.Gifts.View.FriendsPicker
{
	[SceneResource("Popups/sceneFriendPickerPopup@.object", ScreenConstructor.EUnlimited)]
    public class FriendsPickerPopup : Popup<Unit>
    {
        /// <summary>
        /// Cap on checked friends among the listed rows, enforced by OnChecked and
        /// SelectAllowedMaximum and used by the select-all state.
        /// </summary>
        private const int ALLOWED_MAXIMUM = 50;
        private const string SEARCH_WATERMARK = "Search friends";

        private readonly UIFactory _uiFactory;
        private WrappedListModel<object>  _dataModel;
        private readonly WatermarkBehavior _watermarkBehavior;

        /// <summary>
        /// Friend count passed to SetPopupData; it stays fixed while processed friends are removed
        /// and is the denominator of the progress bar.
        /// </summary>
        private int _allFriendsCount;

        private TableView _scroll;
        /// <summary>
        /// Friends not yet processed; UpdateProgress shrinks it, and UnSelectAll clears checks
        /// across it, including friends hidden by the filter.
        /// </summary>
        private FriendsPickerListModel[] _allFriends;
        /// <summary>
        /// Set by UpdateProgress; from then on UpdateProcessButtonState drives the big send button
        /// instead of the small one.
        /// </summary>
        private bool _progressVisible;
        /// <summary>
        /// Keyed by lowercase full names and their word suffixes; rebuilt whenever _allFriends
        /// changes.
        /// </summary>
        private PrefixTree<FriendsPickerListModel> _tree;

        private Button _closeBtn;
        private SceneObject _bottomPanel;
        private SceneObject _page;
        private TextRendererSceneObject _sentLabelTxt;
        private Button _sendBtn;
        private SceneObject _progressPlaceholder;
        private NinePatchSceneObject _greenLine;
        private Button _sendSmallBtn;
        private TextRendererSceneObject _titleTxt;
        private TtfTextEdit _searchTxt;
        private TextRendererSceneObject _searchLabelTxt;
        private TextRendererSceneObject _selectAllLabelTxt;
        private SceneObject _topBottomMarginObject;
        private SceneObject _scrollBarContainer;
        private SceneObject _placeItem;
        private Button _searchDeleteBtn;
        private CheckBox _selectAllCheckbox;
        private TextRendererSceneObject _sendBtnBtnName;
        private TextRendererSceneObject _sendSmallBtnBtnName;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action ProcessButtonClicked = () => { };

        public FriendsPickerPopup(SceneObject rootSceneObject, UIFactory uiFactory, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // The controls used here are assigned only in InitializeComponents, so that method
            // must have run before this body.
            _closeBtn.Clicked += ClosePopup;

            _watermarkBehavior = new WatermarkBehavior(_searchTxt, SEARCH_WATERMARK);
            _uiFactory = uiFactory;

            _selectAllCheckbox.Clicked += OnSelectAllClicked;
            // Listens on the platform keyboard rather than the text box, so every key release
            // reruns the filter; Dispose removes this handler.
            _searchTxt.Game.Platform.Keyboard.KeyUp += OnSearchTextInput;
            _searchTxt.Text = SEARCH_WATERMARK;

            _searchDeleteBtn.Clicked += OnClearTextboxClicked;

            _sendSmallBtn.Clicked += OnProcessButtonClicked;
            _sendBtn.Clicked += OnProcessButtonClicked;
        }

        private void OnProcessButtonClicked()
        {
            // Owner handlers run first and may call UpdateProgress, which shrinks the list, so the
            // scroll offset is checked afterwards.
            ProcessButtonClicked();

            if (_scroll.ContentOffset.Y > _scroll.ContentSize.Height)
            {
                // The largest valid offset is content height minus view height; for example,
                // content 400 and view 500 give -100, which is floored to 0.
                int maxContentOffset = _scroll.ContentSize.Height - _scroll.Size.Height;
                _scroll.ScrollTo(new Vector2D(_scroll.ContentOffset.X, maxContentOffset < 0 ? 0 : maxContentOffset));
            }

            // With select-all on, the view returns to the top; the small tolerance treats a float
            // offset near zero as already there.
            if (_selectAllCheckbox.Down && Math.Abs(_scroll.ContentOffset.Y) > 0.00001f)
            {
                _scroll.ScrollTo(new Vector2D(_scroll.ContentOffset.X, 0));
            }
            
        }

	    /// <summary>
	    /// Each For... variant switches the page to its trigger state and sets a title, then
	    /// returns this so calls can chain.
	    /// </summary>
	    public FriendsPickerPopup ForInvliteFriendsTrigger()
	    {
            Page_Triggers();
            _titleTxt.Text = "INVITE YOUR FRIENDS TO PLAY WITH YOU";
	        return this;
	    }

        public FriendsPickerPopup ForSendGiftsTrigger()
        {
            Page_Triggers();
            _titleTxt.Text = "HELP YOUR FRIENDS OUT WITH A GIFT!";
            return this;
        }

        public FriendsPickerPopup ForSendGiftsBackTrigger()
        {
            Page_Triggers();
            _titleTxt.Text = "SEND GIFTS BACK TO YOUR FRIENDS!";
            return this;
        }

		public IEnumerable<FriendsPickerListModel> SelectedFriends
        {
            // Reads only rows in the current, possibly filtered, list; checked friends that a
            // filter hides are not included.
            get { return _dataModel.OfType<FriendsPickerListModel>().Where(f => f.IsChecked); }
        }

        private bool IsTextFilterExists
        {
            // The watermark text counts as an empty search.
            get { return !string.IsNullOrEmpty(_searchTxt.Text) && _searchTxt.Text != SEARCH_WATERMARK; }
        }

        private void OnSelectAllClicked()
        {
            // An empty list cannot be selected, so the checkbox is pushed back up.
            if (!_dataModel.OfType<FriendsPickerListModel>().Any())
            {
                _selectAllCheckbox.Down = false;
            }
            else if (!_selectAllCheckbox.Down)
                UnSelectAll();
            else
            {
                // Checks listed friends up to ALLOWED_MAXIMUM; the branch for an unchecked box
                // instead clears every friend, listed or hidden.
                SelectAllowedMaximum();
            }

            UpdateProcessButtonState();
        }

        private void OnClearTextboxClicked()
        {
            if (IsTextFilterExists)
            {
                // Sets the text to empty rather than to the watermark, then shows the full list;
                // selections are cleared as in any filter change.
                _searchTxt.Text = string.Empty;
                ApplyFilter();
            }
        }

        private void OnSearchTextInput(KeyEvent keyEvent)
        {
            var data = _searchTxt.Text;
            // Watermark text leaves the current list as is; blank text goes through ApplyFilter,
            // which shows the full list.
            if (data == SEARCH_WATERMARK)
            {
                return;
            }

            ApplyFilter();
        }

        /// <summary>
        /// Every filter change clears all checks; resetSelectAll only decides whether the checkbox
        /// is also forced up, and UpdateProgress passes false.
        /// </summary>
        private void ApplyFilter(bool resetSelectAll = true)
        {
            if (!IsTextFilterExists)
            {
                SetFriendsList(_allFriends);
                UnSelectAll(resetSelectAll);
            }
            else
            {
                var filteredFriends = GetFilteredFriends();

                // Clearing runs against the old list model, before SetFriendsList replaces it.
                UnSelectAll(resetSelectAll);

                SetFriendsList(filteredFriends);

                UpdateSelectAllButtonState();
            }

            UpdateProcessButtonState();
        }

        private FriendsPickerListModel[] GetFilteredFriends()
        {
            // The query is lowercased to match the tree keys; a null result from Find becomes an
            // empty array.
            var seek = _tree.Find(_searchTxt.Text.ToLowerInvariant()) ?? Enumerable.Empty<FriendsPickerListModel>();
            return seek.ToArray();
        }

        private void OnChecked(FriendsPickerListModel friend, bool isChecked)
        {
            if (isChecked)
            {
                // At the cap the friend stays unchecked and MarkAsOverLimit flags its row instead.
                if (SelectedFriends.Count() >= ALLOWED_MAXIMUM)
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

            UpdateSelectAllButtonState();
            UpdateProcessButtonState();

            _dataModel.Invalidate(friend);
        }

        /// <summary>
        /// Declared async void, so OnChecked does not wait for the flag to clear.
        /// </summary>
        private async void MarkAsOverLimit(FriendsPickerListModel friend)
        {
            // Clearing every flag first leaves only this friend marked.
            foreach (var f in _dataModel.OfType<FriendsPickerListModel>())
            {
                f.IsOverLimit = false;
            }

            friend.IsOverLimit = true;
            _dataModel.Invalidate(0);

            // If another over-limit attempt happens during the wait, the flag moves to that
            // friend, and this continuation only clears an already cleared flag.
            await GameTimer.Wait(5000, FramePulse);

            friend.IsOverLimit = false;
            _dataModel.Invalidate(friend);
        }

        private void ClosePopup()
        {
            DoClose(Unit.Nothing);
            // Also hides the on-screen keyboard that the search box may have opened.
            _searchTxt.Game.Platform.SoftInput.Hide();
        }

        /// <summary>
        /// processedFriends holds friend ids; matching friends leave the list and tree, the filter
        /// is reapplied without forcing select-all up, and the progress bar is resized.
        /// </summary>
        public void UpdateProgress(IEnumerable<string> processedFriends)
        {
            _progressVisible = true;

            var processedCount = processedFriends.Count();
            var percentage = (float) processedCount/_allFriendsCount;

            _allFriends = _allFriends.Where(f => !processedFriends.Contains(f.Id)).ToArray();
            _tree = BuildTree(_allFriends);

            ApplyFilter(false);

            if (_dataModel.Any())
            {
                // While the checkbox stays down, places freed under the cap are refilled from the
                // remaining listed friends.
                if (_selectAllCheckbox.Down)
                    SelectAllowedMaximum();
            }
            else
            {
                _selectAllCheckbox.Down = false;
            }

            _sentLabelTxt.Text = string.Format("Sent {0} / {1} Friends", processedCount, _allFriendsCount);
            _greenLine.Size = new Size((int) (percentage*_progressPlaceholder.Size.Width),
                _greenLine.Size.Height);
            _scroll.Size = _placeItem.Size;

            // In progress mode the big panel is shown, and with _progressVisible set,
            // UpdateProcessButtonState works on the big send button.
            BottomPanel_ShowBigPanel();
            UpdateProcessButtonState();
        }

        /// <summary>
        /// Inserts each friend under the lowercase full name and under every suffix that starts
        /// after a space, so "anna maria lee" is also stored as "maria lee" and "lee" and a search
        /// can begin at any word.
        /// </summary>
        private static PrefixTree<FriendsPickerListModel> BuildTree(IEnumerable<FriendsPickerListModel> data)
        {
            var tree = new PrefixTree<FriendsPickerListModel>();

            foreach (var item in data)
            {
                var name = (item.FirstName + " " + item.LastName).ToLowerInvariant();

                tree.Insert(name, item);

                var pos = -1;
                // IndexOf from pos + 1 finds each later space and returns -1 after the last one,
                // which ends the loop.
                while ((pos = name.IndexOf(' ', pos + 1)) > -1)
                {
                    var part = name.Substring(pos + 1);
                    tree.Insert(part, item);
                }
            }

            return tree;
        }

        /// <summary>
        /// Resets all checks, records the total for progress, builds the tree and list model,
        /// applies select-all and wires each friend's check callback; _scroll is assigned only when
        /// CreateScroll finishes.
        /// </summary>
        public async void SetPopupData(FriendsPickerListModel[] friends, string btnTitle, bool selectAll)
        {
            foreach (var friend in friends)
            {
                friend.IsChecked = false;
            }

            _allFriendsCount = friends.Length;
            _sendBtnBtnName.Text = btnTitle;
            _sendSmallBtnBtnName.Text = btnTitle;

            _allFriends = friends;
            _tree = BuildTree(friends);

            // Built before select-all, because SelectAllowedMaximum and UpdateProcessButtonState
            // read the list model.
            _dataModel = new WrappedListModel<object>(CreateDataModel(friends), 2);

            _selectAllCheckbox.Down = selectAll;

            if (selectAll)
                SelectAllowedMaximum();

            foreach (var friend in friends)
            {
                // Each lambda captures its own friend, since a foreach variable is new on each
                // iteration.
                friend.OnUserChecked += flag => OnChecked(friend, flag);
            }

            UpdateProcessButtonState(); 

            await CreateScroll(_dataModel);
        }

        /// <summary>
        /// Counts friends already checked, then checks unchecked listed friends in list order until
        /// the cap; with 45 checked and 20 unchecked, the first 5 of those 20 become checked.
        /// </summary>
        private void SelectAllowedMaximum()
        {
            var c = _dataModel
                .OfType<FriendsPickerListModel>()
                .Count(f => f.IsChecked);
            foreach (var f in _dataModel.OfType<FriendsPickerListModel>().Where(f => !f.IsChecked))
            {
                if (c >= ALLOWED_MAXIMUM)
                    break;

                f.IsChecked = true;
                ++c;
            }

            _dataModel.Invalidate(0);
        }

        /// <summary>
        /// Clears every friend in _allFriends, including friends a filter hides.
        /// </summary>
        private void UnSelectAll(bool resetSelectAll = true)
        {
            if (resetSelectAll)
                _selectAllCheckbox.Down = false;

            foreach (var f in _allFriends)
            {
                f.IsChecked = false;
            }

            _dataModel.Invalidate(0);
        }

        private void SetFriendsList(FriendsPickerListModel[] friends)
        {
            var data = CreateDataModel(friends);

            if (!_dataModel.SequenceEqual(data))
            {
                _dataModel = new WrappedListModel<object>(data, 2);
                _scroll.DataModel = _dataModel;
            }
        }

        private void UpdateProcessButtonState()
        {
            // Enabled when any listed friend is checked; checked friends hidden by a filter do not
            // count.
            var canProcess = _dataModel
                .OfType<FriendsPickerListModel>()
                .Any(f => f.IsChecked);

            // Before progress starts only the small button is shown, and afterwards only the big
            // one; each gets touchability plus the matching state event.
            if (_progressVisible)
            {
                _sendSmallBtn.Visible = false;
                _sendBtn.IsTouchable = canProcess;

                if(canProcess)
                    SendBtn_Up();
                else
                {
                    SendBtn_Disabled();
                }
            }
            else
            {
                _sendBtn.Visible = false;
                _sendSmallBtn.IsTouchable = canProcess;

                if (canProcess)
                    SendSmallBtn_Up();
                else
                {
                    SendSmallBtn_Disabled();
                }
            }
        }

        private void UpdateSelectAllButtonState()
        {
            var allCount = _dataModel
                .OfType<FriendsPickerListModel>()
                .Count();
            // Full when checked rows equal the cap or the list size, whichever is smaller; 30
            // listed with 30 checked, or 80 listed with 50 checked, both count, while an empty
            // list never does.
            var allChecked = allCount != 0 && SelectedFriends.Count() == Math.Min(ALLOWED_MAXIMUM, allCount);
            _selectAllCheckbox.Down = allChecked;
        }

        public void BottomPanel_ShowBigPanel()
        {
            _bottomPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowBigPanel"));
        }

        public void BottomPanel_ShowSmallPanel()
        {
            _bottomPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowSmallPanel"));
        }

        public void SendBtn_Disabled()
        {
            _sendBtn.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
        }

        public void SendBtn_Up()
        {
            _sendBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void SendSmallBtn_Disabled()
        {
            _sendSmallBtn.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
        }

        public void SendSmallBtn_Up()
        {
            _sendSmallBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void Page_Default()
        {
            _page.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Page_Triggers()
        {
            _page.StateMachine.SendEvent(new ParamEvent<string>("triggers"));
        }

        /// <summary>
        /// The bottom panel, the page and the send buttons are looked up first, because the later
        /// lookups search inside them.
        /// </summary>
        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _bottomPanel = _sceneObject.FindById<SceneObject>("BottomPanel");
            _page = _sceneObject.FindById<SceneObject>("Page");
            _sentLabelTxt = _bottomPanel.FindById<TextRendererSceneObject>("SentLabelTxt");
            _sendBtn = _bottomPanel.FindById<Button>("SendBtn");
            _progressPlaceholder = _bottomPanel.FindById<SceneObject>("ProgressPlaceholder");
            _greenLine = _bottomPanel.FindById<NinePatchSceneObject>("GreenLine");
            _sendSmallBtn = _bottomPanel.FindById<Button>("SendSmallBtn");
            _titleTxt = _page.FindById<TextRendererSceneObject>("TitleTxt");
            _searchTxt = _page.FindById<TtfTextEdit>("SearchTxt");
            _searchLabelTxt = _page.FindById<TextRendererSceneObject>("SearchLabelTxt");
            _selectAllLabelTxt = _page.FindById<TextRendererSceneObject>("SelectAllLabelTxt");
            _topBottomMarginObject = _page.FindById<SceneObject>("TopBottomMarginObject");
            _scrollBarContainer = _page.FindById<SceneObject>("ScrollBarContainer");
            _placeItem = _page.FindById<SceneObject>("PlaceItem");
            _searchDeleteBtn = _page.FindById<Button>("SearchDeleteBtn");
            _selectAllCheckbox = _page.FindById<CheckBox>("SelectAllCheckbox");
            _sendBtnBtnName = _sendBtn.FindById<TextRendererSceneObject>("BtnName");
            _sendSmallBtnBtnName = _sendSmallBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }

        /// <summary>
        /// Binds each list model type to its view type and factory, builds the table and slider
        /// sized to their placeholders, then switches to the game context before attaching them.
        /// </summary>
        private async Task<TableView> CreateScroll(WrappedListModel<object> dataModel)
		{
	        var factory = new DataViewBindingEx();
			factory.Bind<FriendsPickerListModel, FriendsPickerListItem>();
			factory.Bind<FriendsPickerSeparatorData, FriendsPickerSeparator>();
			factory.Bind<MarginListItem.Size, MarginListItem>();
			factory.RegisterViewFactory(_uiFactory.CreateAndInitialize<FriendsPickerListItem>);
            factory.RegisterViewFactory(_uiFactory.CreateAndInitialize<FriendsPickerSeparator>);
            factory.RegisterViewFactory<MarginListItem>(() => new MarginListItem(new SceneObject(Game), ContentManager));
            
            // The same 2 is passed to every WrappedListModel in this popup.
            var table = ModelViewUtils.CreateTable(_placeItem.Game, factory, _placeItem.Size, 2);
            var scroll = MvcUtils.CreateSliderForScroll(_uiFactory, table, _scrollBarContainer.Size, ContentManager);

            table.DataModel = dataModel;

            table.Initialize();
            scroll.Initialize();

            await SwitchContext.To(_placeItem.Game);

            // If the scene was disposed during the context switch, the new objects are disposed
            // and null is returned instead of being attached.
            if (_placeItem.IsDisposed)
            {
                scroll.Dispose();
                factory.Dispose();
                table.Dispose();
                table = null;
            }
            else
            {
                _scroll = table;

                _placeItem.AddChild(table);
                _scrollBarContainer.AddChild(scroll);
            }

            return table;
        }

        /// <summary>
        /// Lays out friends two per row, each pair followed by a separator slot and an empty slot,
        /// with two margin entries at each end; for example, 3 friends give 8 slots (f0, f1, sep,
        /// null, f2, null, sep, null) and 12 entries in all.
        /// </summary>
        object[] CreateDataModel(FriendsPickerListModel[] friends)
        {
            // Rounding an odd count up leaves room for the separator after a last, unpaired
            // friend.
            var data = new object[(friends.Length + friends.Length%2)*2];
            for (var i = 0; i < friends.Length; i+=2)
            {
                var index = i*2;
                data[index] = friends[i];
                if (i + 1 < friends.Length)
                    data[index + 1] = friends[i + 1];
                data[index + 2] = FriendsPickerSeparatorData.Instance;
            }
            var d = new List<object>()
            {
                new MarginListItem.Size(_topBottomMarginObject.Size),
                new MarginListItem.Size(_topBottomMarginObject.Size)
            };

            d.AddRange(data);

            d.Add(new MarginListItem.Size(_topBottomMarginObject.Size));
            d.Add(new MarginListItem.Size(_topBottomMarginObject.Size));

            return d.ToArray();
        }

        /// <summary>
        /// The keyboard handler is removed before base disposal, since the platform keyboard does
        /// not belong to the popup; the watermark behaviour is disposed afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _searchTxt.Game.Platform.Keyboard.KeyUp -= OnSearchTextInput;
            }

            base.Dispose(disposing);

            if (disposing)
            {
                _watermarkBehavior.Dispose();
            }
        }
    }

    /// <summary>
    /// Spacer entry whose item size is the width and height held by its model.
    /// </summary>
    public class MarginListItem : ScrollSceneItem, IDataView<MarginListItem.Size>
    {
        /// <summary>
        /// Copies the width and height out of an Evtero.Size, so each margin entry is its own
        /// object.
        /// </summary>
        public class Size
        {
            public int Width;
            public int Height;

            public Size(Evtero.Size size)
            {
                Width = size.Width;
                Height = size.Height;
            }
        }

        /// <summary>
        /// Holds the default size until SetData runs.
        /// </summary>
        private Evtero.Size _size;

        public MarginListItem(SceneObject sceneObject, IHierarchicContentManager contentManager)
            : base(sceneObject, contentManager)
        {
        }

        public void SetData(Size model, int tag)
        {
            _size = new Evtero.Size(model.Width, model.Height);
        }

        public override Evtero.Size ItemSize
        {
            get { return _size; }
        }
    }

	/// <summary>
	/// View for separator slots; SetData ignores its model, since every separator uses the shared
	/// FriendsPickerSeparatorData.Instance.
	/// </summary>
	[SceneResource("Popups/sceneFriendPickerSeparator.object", ScreenConstructor.EUnlimited)]
	public class FriendsPickerSeparator : ScrollSceneItem, IDataView<FriendsPickerSeparatorData>
	{
		private SceneObject _separator;

        public FriendsPickerSeparator(SceneObject sceneObject, IHierarchicContentManager contentManager)
			: base(sceneObject, contentManager)
		{
		}

		public void SetData(FriendsPickerSeparatorData model, int tag)
		{
		}

        protected override void InitializeComponents()
        {
            _separator = _sceneObject.FindById<SceneObject>("Separator");
            base.InitializeComponents();
        }
    }
}
