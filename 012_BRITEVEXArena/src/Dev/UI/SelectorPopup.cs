/*
 * Popup that lists SelectItemModel entries in a table, keeps at most one selected and closes with
 * the chosen entry when its main button is pressed. WithData must be called before
 * WithSelectedFirst, because it creates the item list and the list model that the other methods
 * use; WithTitle can be called at any point. The main button stays hidden until an item is
 * selected.
 */
using System.Collections.Generic;
using System.Linq;
using SF.Common.UI;
using SF.Common.UI.ModelView;
using Evtero;
using Evtero.Content;
using Evtero.MVC;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views;

namespace BRITEVEX.Arena.Dev.UI
{
    [SceneResourceAttribute(@"Popups/ServicePopup/sceneServerSelectionPopup@.object")]
    public class SelectorPopup : Popup<SelectItemModel>
    {
        private readonly UIFactory _uiFactory;
        private IList<Selectable<SelectItemModel>> _itemList;
        private SimpleListModel<Selectable<SelectItemModel>> _dataModel;
        private SceneObject _placeForItem;
        private TextRendererSceneObject _titleText;
        private Button _mainButton;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;
     
  
        public SelectorPopup(SceneObject rootSceneObject, UIFactory uiFactory, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            _uiFactory = uiFactory;
            _mainButton.Clicked += MainButtonOnClicked;
            // Hidden at start, since no item is selected yet; UpdateOkButton shows it once one is.
            _mainButton.Visible = false;
            _btnName.Text = @"Go!";
        }
        public SelectorPopup WithTitle(string title)
        {
            _titleText.Text = title;
            return this;
        }

        public SelectorPopup WithSelectedFirst()
        {
            if (_itemList != null && _itemList.Any())
            {
                _itemList.First().IsSelected = true;
            }
            // Invalidate is called even when the list is empty, which needs _dataModel to have
            // been set by WithData.
            _dataModel.Invalidate(0);
            UpdateOkButton();
            return this;
        }

        public SelectorPopup WithData(IList<SelectItemModel> data)
        {
            // Each entry is wrapped in a Selectable with IsSelected false, so nothing is selected
            // until a row is touched or WithSelectedFirst runs.
            _itemList = data.Select(sm => new Selectable<SelectItemModel>(sm)).ToList();
            
            var binding = new DataViewBindingEx();
            binding.Bind<Selectable<SelectItemModel>, SelectorItem>();
            binding.RegisterViewFactory(_uiFactory.CreateAndInitialize<SelectorItem>);

            _dataModel = new SimpleListModel<Selectable<SelectItemModel>>(_itemList);

            // The table takes the placeholder's size and is added as its child, with rows built by
            // the binding as SelectorItem views.
            TableView scroll = this.Game.CreateTable(binding, _placeForItem.Size, 1);

            scroll.DataModel = _dataModel;
            scroll.IndexTouchUp += ScrollOnIndexTouchUp;
            _placeForItem.AddChild(scroll);

            return this;
        }

        private void ScrollOnIndexTouchUp(Index index)
        {
            // Single selection: the touched row is set and every other row cleared, so touching
            // row 2 of four leaves only item 2 selected.
            for (var i = 0; i < _itemList.Count; i++)
            {
                if (index.Row == i)
                {
                    _itemList[i].IsSelected = true;
                }
                else
                {
                    _itemList[i].IsSelected = false;
                }
            }
            _dataModel.Invalidate(0);
            UpdateOkButton();
        }

        private void UpdateOkButton()
        {
            _mainButton.Visible = _itemList.Any(x=> x.IsSelected);
        }

        private void MainButtonOnClicked()
        {
            // The button is visible only while an item is selected, so First finds the entry whose
            // data is returned when closing.
            var selectItemModel = _itemList.First(x => x.IsSelected).Data;
            DoClose(selectItemModel);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // After base disposal, a managed dispose also unloads this popup's content
                // manager.
                ContentManager.UnLoad();
            }
        }
        protected override void InitializeComponents()
        {
            _placeForItem = _sceneObject.FindById<SceneObject>("PlaceForItem");
            _titleText = _sceneObject.FindById<TextRendererSceneObject>("TitleText");
            _mainButton = _sceneObject.FindById<Button>("MainButton");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _btnName = _mainButton.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
