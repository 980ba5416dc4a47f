/*
 * Binds a scene file, named in the attribute, to a UI control that on initialization keeps handles
 * to three bitmap text children found by id under one scene object: "WordText", "PTSText" and
 * "PrizeText".
 */
using Evtero.Scene.V2;
using Evtero.Events;
using Evtero.Utils;
using Evtero.Scene.V2.Widgets;

namespace Scrabble.GameBoard
{
    [SF.Common.UI.SceneResource( "Scrabble/GameBoard/sceneResultTableItem.object", SF.Common.UI.ScreenConstructor.PerLocalization )]
    public class ResultTableItem : SF.Common.UI.UIControl
    {
        public ResultTableItem( Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager )
            :
            base( rootSceneObject, contentManager )
        {
        }

        protected override void InitializeComponents()
        {
            this._wordText =  _sceneObject.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "WordText" ); 
            this._pTSText =  _sceneObject.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "PTSText" ); 
            this._prizeText =  _sceneObject.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "PrizeText" ); 
            // Base initialization comes after all three lookups, so each field is set by the time
            // it runs.
            base.InitializeComponents();
        }

        private Evtero.Scene.V2.BitmapTextSceneObject _wordText;
        private Evtero.Scene.V2.BitmapTextSceneObject _pTSText;
        private Evtero.Scene.V2.BitmapTextSceneObject _prizeText;
    }
}
