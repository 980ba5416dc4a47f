namespace debug.DebugFont {
    using System.Linq;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SOLMETOR.Resources.Core;

    /*DataModelEnd*/
    /*SceneModelStart*/[SceneResource("debug/DebugFont/scene.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class Scene: UIControl {
        /*GenDeclareStart*/
        private MultilineBitmapTextSceneObject _debugTextBox;
        /*GenDeclareEnd*/

        public Scene(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _debugTextBox            = _sceneObject        .FindById<MultilineBitmapTextSceneObject>("DebugTextBox"      );
            /*DataModelInitStart*//*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        /*FuncStart*//*FuncEnd*/
    }
}
