/*
 * Row view for a selection list, showing an entry's name and its selected state in a checkbox.
 */
using Evtero;
using SF.Common.UI;
using SF.Common.UI.ModelView;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;


namespace BRITEVEX.Arena.Dev.UI
{
    [SceneResource(@"Popups/ServicePopup/sceneServerSelectionItem.object")]
    public class SelectorItem : ScrollSceneItem, IDataView<Selectable<SelectItemModel>>
    {
        private TextRendererSceneObject _textItem;
        private CheckBox _checkboxItem;
   
        public SelectorItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
           
        }

        /// <summary>
        /// Copies the entry's name to the label and its IsSelected flag to the checkbox's down
        /// state each time the row is bound.
        /// </summary>
        public void SetData(Selectable<SelectItemModel> model, int tag)
        {
            _textItem.Text = model.Data.Name;
            _checkboxItem.Down = model.IsSelected;
        } 
  
        protected override void InitializeComponents()
        {
            // Both children are looked up by id before base initialization, and SetData assumes
            // both were found.
            _textItem = _sceneObject.FindById<TextRendererSceneObject>("TextItem");
            _checkboxItem = _sceneObject.FindById<CheckBox>("CheckboxItem");   
            base.InitializeComponents();
        }
    }
}
