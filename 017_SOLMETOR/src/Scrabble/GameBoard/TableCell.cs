/*
 * Binds a board cell scene resource. InitializeComponents finds the Modes object and every
 * CellNameText object under it, then lets the base class finish. The four Modes_ methods each send
 * one string event to the Modes state machine, and the scene resource decides what each one looks
 * like.
 */
namespace Scrabble.GameBoard {
    using System.Collections.Generic;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Events;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;

    /*SceneModelStart*/[SceneResource("Scrabble/GameBoard/sceneTableCell.object", ScreenConstructor.ByResource)]/*SceneModelEnd*/
    public class TableCell: UIControl {
        /*GenDeclareStart*/
        private SceneObject _modes;
        private IReadOnlyCollection<BitmapTextSceneObject> _modesCellNameText;

        /*DataModelStart*//*DataModelEnd*/
        /*GenDeclareEnd*/

        public TableCell(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }

        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _modes                     = _sceneObject.FindById<SceneObject>("Modes"                    );
            // FindAllById gathers every CellNameText match under Modes, so the collection may hold
            // several objects. This line also depends on _modes having been resolved on the line
            // before.
            _modesCellNameText = _modes.FindAllById<BitmapTextSceneObject>("CellNameText");
    
            /*DataModelInitStart*//*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        //==============================================
        /*GenFuncStart*/
        public void Modes_Default() {
            // Returning to default is just another event. This class keeps no record of which
            // colour was last sent.
            _modes.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Modes_Pink() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("pink"));
        }

        public void Modes_Blue() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("blue"));
        }

        public void Modes_Aqua() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("aqua"));
        }
        /*GenFuncEnd*/
        //==============================================
        /*FuncStart*//*FuncEnd*/
    }
}
