/*
 * Binds a scene file, named in the attribute, to a UI control and on initialization keeps handles
 * to two bitmap text children, "SymbolText" and "SymbolCostText", both found by id from the same
 * scene object.
 */
using Evtero.Scene.V2;
using Evtero.Events;
using Evtero.Utils;
using Evtero.Scene.V2.Widgets;

namespace Scrabble.GameBoard
{
    [SF.Common.UI.SceneResource( "Scrabble/GameBoard/scenePayTable.object", SF.Common.UI.ScreenConstructor.PerLocalization )]
    public class PayTable : SF.Common.UI.UIControl
    {
        public PayTable( Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager )
            :
            base( rootSceneObject, contentManager )
        {
        }

        protected override void InitializeComponents()
        {
            this._symbolText =  _sceneObject.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "SymbolText" ); 
            this._symbolCostText =  _sceneObject.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "SymbolCostText" ); 
            // Runs last, so both text fields are set before base initialization runs.
            base.InitializeComponents();
        }

        private Evtero.Scene.V2.BitmapTextSceneObject _symbolText;
        private Evtero.Scene.V2.BitmapTextSceneObject _symbolCostText;
    }
}
