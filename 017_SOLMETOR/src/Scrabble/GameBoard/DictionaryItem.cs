/*
 * Binds a scene file, named in the attribute, to a UI control and on initialization keeps a handle
 * to its "SymbolText" bitmap text child.
 */
using Evtero.Scene.V2;
using Evtero.Events;
using Evtero.Utils;
using Evtero.Scene.V2.Widgets;

namespace Scrabble.GameBoard
{
    [SF.Common.UI.SceneResource( "Scrabble/GameBoard/sceneDictionaryItem.object", SF.Common.UI.ScreenConstructor.PerLocalization )]
    public class DictionaryItem : SF.Common.UI.UIControl
    {
        public DictionaryItem( Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager )
            :
            base( rootSceneObject, contentManager )
        {
        }

        protected override void InitializeComponents()
        {
            this._symbolText =  _sceneObject.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "SymbolText" ); 
            // Called after the lookup, so the field is already set before base initialization
            // runs.
            base.InitializeComponents();
        }

        private Evtero.Scene.V2.BitmapTextSceneObject _symbolText;
    }
}
