/*
 * Binds the scroll bar slider scene resource. Its ID container and the Spr sprite nested in it are
 * resolved in InitializeComponents, before base initialization.
 */
namespace debug.Popups {
    using System.Linq;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;

    /*DataModelEnd*/
    /*SceneModelStart*/[SceneResource("debug/Popups/sceneScrollBarSlider.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class ScrollBarSlider: UIControl {
        /*GenDeclareStart*/
        private SceneObject _iD;
        private SpriteSceneObject _spr;
        /*GenDeclareEnd*/

        public ScrollBarSlider(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _iD                      = _sceneObject        .FindById<SceneObject>("ID"                   );
            // This search is scoped to _iD, so if the line above is reordered or removed, the
            // sprite lookup has no container to search.
            _spr                     = _iD                 .FindById<SpriteSceneObject>("Spr"            );
            /*DataModelInitStart*//*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        /*FuncStart*//*FuncEnd*/
    }
}
