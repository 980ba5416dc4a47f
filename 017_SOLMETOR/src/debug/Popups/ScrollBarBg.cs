/*
 * Binds the scroll bar background scene resource. InitializeComponents resolves the ID container
 * and then the Spr sprite inside it, and only after that runs the base class initialization.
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
    /*SceneModelStart*/[SceneResource("debug/Popups/sceneScrollBarBg.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class ScrollBarBg: UIControl {
        /*GenDeclareStart*/
        private SceneObject _iD;
        private SpriteSceneObject _spr;
        /*GenDeclareEnd*/

        public ScrollBarBg(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _iD                      = _sceneObject        .FindById<SceneObject>("ID"                   );
            // Spr is searched for under _iD, not under the root, so the ID lookup must come first.
            _spr                     = _iD                 .FindById<SpriteSceneObject>("Spr"            );
            /*DataModelInitStart*//*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        /*FuncStart*//*FuncEnd*/
    }
}
