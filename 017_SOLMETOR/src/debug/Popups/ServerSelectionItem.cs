/*
 * Binds one row of a server selection list: a text object and a check box, both resolved directly
 * under the root scene object in InitializeComponents before base initialization.
 */
namespace debug.Popups {
    using System.Linq;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SOLMETOR.Resources.Core;

    /*DataModelEnd*/
    /*SceneModelStart*/[SceneResource("debug/Popups/sceneServerSelectionItem.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class ServerSelectionItem: UIControl {
        /*GenDeclareStart*/
        private BitmapTextSceneObject _textItem;
        private CheckBox _checkboxItem;
        /*GenDeclareEnd*/

        public ServerSelectionItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _textItem        = _sceneObject .FindById<BitmapTextSceneObject>("TextItem"    );
            // No Clicked handler or command delegate is attached here, so a toggle of this check
            // box is not passed on by this class.
            _checkboxItem    = _sceneObject .FindById<CheckBox>("CheckboxItem"             );
            /*DataModelInitStart*//*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        /*FuncStart*//*FuncEnd*/
    }
}
