using System;
using Evtero.Scene.V2;
using Evtero.Events;
using Evtero.Utils;
using Evtero.Scene.V2.Widgets;
using System.Collections.Generic;

namespace Scrabble.GameBoard
{
    /// <summary>
    /// Every id looked up below must exist in this scene file. Several ids are repeated under
    /// different panels, so each one is found by searching its own panel.
    /// </summary>
    [SF.Common.UI.SceneResource( "Scrabble/GameBoard/sceneGameBoard.object", SF.Common.UI.ScreenConstructor.PerLocalization )]
    public class GameBoard : SF.Common.UI.UIControl
    {
        public GameBoard( Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager )
            :
            base( rootSceneObject, contentManager )
        {
        }

        /// <summary>
        /// Order matters here. Panels such as Scale, GridContainer, SendWordDialog, WordInfoPanel,
        /// PayTable, Dictionary, InputField and WordRarity are found first, and only then are their
        /// children searched.
        /// </summary>
        protected override void InitializeComponents()
        {
            this._gameBoard =  _sceneObject.FindById< Evtero.Scene.V2.SceneObject >( "GameBoard" ); 
            this._userNameText =  _gameBoard.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "UserNameText" ); 
            this._userIcon =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "UserIcon" ); 
            this._pointsProgress =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.ProgressBar >( "PointsProgress" ); 
            this._pointsText =  _gameBoard.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "PointsText" ); 
            this._wordsProgress =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.ProgressBar >( "WordsProgress" ); 
            this._wordsText =  _gameBoard.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "WordsText" ); 
            this._resultTable =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "ResultTable" ); 
            this._resultTableScroll =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.ProgressBar >( "ResultTableScroll" ); 
            this._collectedText =  _gameBoard.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "CollectedText" ); 
            this._scale =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "Scale" ); 
            this._gridContainer =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "GridContainer" ); 
            this._symbolStack =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "SymbolStack" ); 
            this._symbolQueue =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "SymbolQueue" ); 
            this._mixBtn =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.Button >( "MixBtn" ); 
            // Every button handler below follows the same rule. The command field is read when the
            // click happens, and a click with no command assigned does nothing.
            _mixBtn.Clicked += () => { if( this.MixCommand != null ) { this.MixCommand(); }};
            this._dictionaryBtn =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.Button >( "DictionaryBtn" ); 
            _dictionaryBtn.Clicked += () => { if( this.DictionaryCommand != null ) { this.DictionaryCommand(); }};
            this._infoBtn =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.Button >( "InfoBtn" ); 
            _infoBtn.Clicked += () => { if( this.InfoCommand != null ) { this.InfoCommand(); }};
            this._sendWordDialog =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "SendWordDialog" ); 
            this._invalidWordMsg =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "InvalidWordMsg" ); 
            this._wordInfoPanel =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "WordInfoPanel" ); 
            this._payTable =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "PayTable" ); 
            this._dictionary =  _gameBoard.FindById< Evtero.Scene.V2.SceneObject >( "Dictionary" ); 
            this._escBtn =  _gameBoard.FindById< Evtero.Scene.V2.Widgets.Button >( "EscBtn" ); 
            _escBtn.Clicked += () => { if( this.EscCommand != null ) { this.EscCommand(); }};
            // ScaleText and ScaleView are searched inside Scale, so _scale must already be
            // assigned.
            this._scaleText =  _scale.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "ScaleText" ); 
            this._scaleView =  _scale.FindById< Evtero.Scene.V2.Widgets.ProgressBar >( "ScaleView" ); 
            // Grid is found only inside GridContainer, not directly under the board.
            this._grid =  _gridContainer.FindById< Evtero.Scene.V2.SceneObject >( "Grid" ); 
            // NoBtn and YesBtn belong to the send-word dialog, and their commands fire from inside
            // that popup.
            this._noBtn =  _sendWordDialog.FindById< Evtero.Scene.V2.Widgets.Button >( "NoBtn" ); 
            _noBtn.Clicked += () => { if( this.NoCommand != null ) { this.NoCommand(); }};
            this._yesBtn =  _sendWordDialog.FindById< Evtero.Scene.V2.Widgets.Button >( "YesBtn" ); 
            _yesBtn.Clicked += () => { if( this.YesCommand != null ) { this.YesCommand(); }};
            // ViewValue, PrizeText and PlayBtn are looked up inside the word info panel.
            this._viewValue =  _wordInfoPanel.FindById< Evtero.Scene.V2.Widgets.ProgressBar >( "ViewValue" ); 
            this._prizeText =  _wordInfoPanel.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "PrizeText" ); 
            this._playBtn =  _wordInfoPanel.FindById< Evtero.Scene.V2.Widgets.Button >( "PlayBtn" ); 
            _playBtn.Clicked += () => { if( this.PlayCommand != null ) { this.PlayCommand(); }};
            // SymbolArea is searched under PayTable, so _payTable must already be set.
            this._symbolArea =  _payTable.FindById< Evtero.Scene.V2.SceneObject >( "SymbolArea" ); 
            // These controls belong to the dictionary panel, and all of them are searched under
            // _dictionary.
            this._wordArea =  _dictionary.FindById< Evtero.Scene.V2.SceneObject >( "WordArea" ); 
            this._transcriptionText =  _dictionary.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "TranscriptionText" ); 
            this._sayBtn =  _dictionary.FindById< Evtero.Scene.V2.Widgets.Button >( "SayBtn" ); 
            _sayBtn.Clicked += () => { if( this.SayCommand != null ) { this.SayCommand(); }};
            this._descriptionText =  _dictionary.FindById< Evtero.Scene.V2.MultilineBitmapTextSceneObject >( "DescriptionText" ); 
            this._inputField =  _dictionary.FindById< Evtero.Scene.V2.SceneObject >( "InputField" ); 
            this._wordRarity =  _dictionary.FindById< Evtero.Scene.V2.Widgets.ProgressBar >( "WordRarity" ); 
            // Three panels each hold a child with id WordText. Searching each panel separately
            // binds each field to the text in its own panel.
            this._sendWordDialogWordText =  _sendWordDialog.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "WordText" ); 
            this._invalidWordMsgWordText =  _invalidWordMsg.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "WordText" ); 
            this._wordInfoPanelWordText =  _wordInfoPanel.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "WordText" ); 
            // PayTable and Dictionary each hold a CloseBtn. Each gets its own field and its own
            // command, so closing one panel never triggers the other panel's command.
            this._payTableCloseBtn =  _payTable.FindById< Evtero.Scene.V2.Widgets.Button >( "CloseBtn" ); 
            _payTableCloseBtn.Clicked += () => { if( this.PaytablecloseCommand != null ) { this.PaytablecloseCommand(); }};
            this._dictionaryCloseBtn =  _dictionary.FindById< Evtero.Scene.V2.Widgets.Button >( "CloseBtn" ); 
            _dictionaryCloseBtn.Clicked += () => { if( this.DictionarycloseCommand != null ) { this.DictionarycloseCommand(); }};
            // This WordText is an editable field inside InputField. It is a different object from
            // the WordText labels in the other panels.
            this._inputFieldWordText =  _inputField.FindById< Evtero.Scene.V2.Widgets.BitmapTextEdit >( "WordText" ); 
            // WordRarity is a progress bar that also holds a WordText label, so the label is
            // searched inside the bar.
            this._wordRarityWordText =  _wordRarity.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "WordText" ); 
            // The base call is made last, after all bindings and click handlers are in place.
            base.InitializeComponents();
        }


        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'hide'
        ///</summary>
        public void GameBoard_Scale_Hide(  ) 
        { 
            // The summaries give a Hide, then Show pattern for the scale. 'hide' is listed from
            // state 'Init' and 'show' from state 'Hide'.
            _scale.StateMachine.SendEvent( new ParamEvent<string>( @"hide")); 
        } 

        ///<summary>
        ///From state 'Hide'
        ///Sends an event with name 'show'
        ///</summary>
        public void GameBoard_Scale_Show(  ) 
        { 
            _scale.StateMachine.SendEvent( new ParamEvent<string>( @"show")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_MixBtn_Up(  ) 
        { 
            // All *_Up methods below send 'up' to one button's own state machine. The summaries
            // list this from state 'Up'.
            _mixBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_DictionaryBtn_Up(  ) 
        { 
            _dictionaryBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_InfoBtn_Up(  ) 
        { 
            _infoBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'hide'
        ///</summary>
        public void GameBoard_SendWordDialog_Hide(  ) 
        { 
            // Both the send-word dialog and the other popups follow Init, hide, then show in their
            // summaries.
            _sendWordDialog.StateMachine.SendEvent( new ParamEvent<string>( @"hide")); 
        } 

        ///<summary>
        ///From state 'Hide'
        ///Sends an event with name 'show'
        ///</summary>
        public void GameBoard_SendWordDialog_Show(  ) 
        { 
            _sendWordDialog.StateMachine.SendEvent( new ParamEvent<string>( @"show")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_SendWordDialog_NoBtn_Up(  ) 
        { 
            _noBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_SendWordDialog_YesBtn_Up(  ) 
        { 
            _yesBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'hide'
        ///</summary>
        public void GameBoard_InvalidWordMsg_Hide(  ) 
        { 
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"hide")); 
        } 

        ///<summary>
        ///From state 'Hide'
        ///Sends an event with name 'show_td'
        ///</summary>
        public void GameBoard_InvalidWordMsg_ShowTd(  ) 
        { 
            // The summaries list the invalid-word message events as a chain. show_td comes from
            // Hide, then show_bd, show_tl, show_tr, show_bl and show_br, each sent from the state
            // left by the one before.
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"show_td")); 
        } 

        ///<summary>
        ///From state 'ShowTd'
        ///Sends an event with name 'show_bd'
        ///</summary>
        public void GameBoard_InvalidWordMsg_ShowBd(  ) 
        { 
            // Each event in the chain is listed from the state the previous event leads to, not
            // from Hide.
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"show_bd")); 
        } 

        ///<summary>
        ///From state 'ShowBd'
        ///Sends an event with name 'show_tl'
        ///</summary>
        public void GameBoard_InvalidWordMsg_ShowTl(  ) 
        { 
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"show_tl")); 
        } 

        ///<summary>
        ///From state 'ShowTl'
        ///Sends an event with name 'show_tr'
        ///</summary>
        public void GameBoard_InvalidWordMsg_ShowTr(  ) 
        { 
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"show_tr")); 
        } 

        ///<summary>
        ///From state 'ShowTr'
        ///Sends an event with name 'show_bl'
        ///</summary>
        public void GameBoard_InvalidWordMsg_ShowBl(  ) 
        { 
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"show_bl")); 
        } 

        ///<summary>
        ///From state 'ShowBl'
        ///Sends an event with name 'show_br'
        ///</summary>
        public void GameBoard_InvalidWordMsg_ShowBr(  ) 
        { 
            // show_br is the last event in the listed chain and is sent from state 'ShowBl'.
            _invalidWordMsg.StateMachine.SendEvent( new ParamEvent<string>( @"show_br")); 
        } 

        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'hide'
        ///</summary>
        public void GameBoard_WordInfoPanel_Hide(  ) 
        { 
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"hide")); 
        } 

        ///<summary>
        ///From state 'Hide'
        ///Sends an event with name 'show_td'
        ///</summary>
        public void GameBoard_WordInfoPanel_ShowTd(  ) 
        { 
            // The word info panel uses the same show_td to show_br event chain as the invalid-word
            // message, but runs it on its own state machine.
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"show_td")); 
        } 

        ///<summary>
        ///From state 'ShowTd'
        ///Sends an event with name 'show_bd'
        ///</summary>
        public void GameBoard_WordInfoPanel_ShowBd(  ) 
        { 
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"show_bd")); 
        } 

        ///<summary>
        ///From state 'ShowBd'
        ///Sends an event with name 'show_tl'
        ///</summary>
        public void GameBoard_WordInfoPanel_ShowTl(  ) 
        { 
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"show_tl")); 
        } 

        ///<summary>
        ///From state 'ShowTl'
        ///Sends an event with name 'show_tr'
        ///</summary>
        public void GameBoard_WordInfoPanel_ShowTr(  ) 
        { 
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"show_tr")); 
        } 

        ///<summary>
        ///From state 'ShowTr'
        ///Sends an event with name 'show_bl'
        ///</summary>
        public void GameBoard_WordInfoPanel_ShowBl(  ) 
        { 
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"show_bl")); 
        } 

        ///<summary>
        ///From state 'ShowBl'
        ///Sends an event with name 'show_br'
        ///</summary>
        public void GameBoard_WordInfoPanel_ShowBr(  ) 
        { 
            // This is the end of the word info panel chain, sent from state 'ShowBl'.
            _wordInfoPanel.StateMachine.SendEvent( new ParamEvent<string>( @"show_br")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_WordInfoPanel_PlayBtn_Up(  ) 
        { 
            _playBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'hide'
        ///</summary>
        public void GameBoard_PayTable_Hide(  ) 
        { 
            _payTable.StateMachine.SendEvent( new ParamEvent<string>( @"hide")); 
        } 

        ///<summary>
        ///From state 'Hide'
        ///Sends an event with name 'show'
        ///</summary>
        public void GameBoard_PayTable_Show(  ) 
        { 
            // The summaries list the pay table as hidden from 'Init' and shown from 'Hide'.
            _payTable.StateMachine.SendEvent( new ParamEvent<string>( @"show")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_PayTable_CloseBtn_Up(  ) 
        { 
            _payTableCloseBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'hide'
        ///</summary>
        public void GameBoard_Dictionary_Hide(  ) 
        { 
            _dictionary.StateMachine.SendEvent( new ParamEvent<string>( @"hide")); 
        } 

        ///<summary>
        ///From state 'Hide'
        ///Sends an event with name 'show'
        ///</summary>
        public void GameBoard_Dictionary_Show(  ) 
        { 
            // The summaries list the dictionary panel as shown from its 'Hide' state.
            _dictionary.StateMachine.SendEvent( new ParamEvent<string>( @"show")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_Dictionary_SayBtn_Up(  ) 
        { 
            _sayBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Input'
        ///Sends an event with name 'default'
        ///</summary>
        public void GameBoard_Dictionary_InputField_Default(  ) 
        { 
            // The summary lists 'default' as sent from state 'Input', so it returns the field from
            // input mode.
            _inputField.StateMachine.SendEvent( new ParamEvent<string>( @"default")); 
        } 

        ///<summary>
        ///From state 'Init'
        ///Sends an event with name 'input'
        ///</summary>
        public void GameBoard_Dictionary_InputField_Input(  ) 
        { 
            // The summary lists 'input' as sent from state 'Init'.
            _inputField.StateMachine.SendEvent( new ParamEvent<string>( @"input")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_Dictionary_CloseBtn_Up(  ) 
        { 
            _dictionaryCloseBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void GameBoard_EscBtn_Up(  ) 
        { 
            // EscBtn is found directly under the board, not inside any popup.
            _escBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        private Evtero.Scene.V2.SceneObject _gameBoard;
        private Evtero.Scene.V2.BitmapTextSceneObject _userNameText;
        private Evtero.Scene.V2.SceneObject _userIcon;
        private Evtero.Scene.V2.Widgets.ProgressBar _pointsProgress;
        private Evtero.Scene.V2.BitmapTextSceneObject _pointsText;
        private Evtero.Scene.V2.Widgets.ProgressBar _wordsProgress;
        private Evtero.Scene.V2.BitmapTextSceneObject _wordsText;
        private Evtero.Scene.V2.SceneObject _resultTable;
        private Evtero.Scene.V2.Widgets.ProgressBar _resultTableScroll;
        private Evtero.Scene.V2.BitmapTextSceneObject _collectedText;
        private Evtero.Scene.V2.SceneObject _scale;
        private Evtero.Scene.V2.SceneObject _gridContainer;
        private Evtero.Scene.V2.SceneObject _symbolStack;
        private Evtero.Scene.V2.SceneObject _symbolQueue;
        private Evtero.Scene.V2.Widgets.Button _mixBtn;
        /// <summary>
        /// Command fields are public and single-valued, so assigning one replaces the previous
        /// handler. A null command makes its click do nothing.
        /// </summary>
        public Action MixCommand;
        private Evtero.Scene.V2.Widgets.Button _dictionaryBtn;
        public Action DictionaryCommand;
        private Evtero.Scene.V2.Widgets.Button _infoBtn;
        public Action InfoCommand;
        private Evtero.Scene.V2.SceneObject _sendWordDialog;
        private Evtero.Scene.V2.SceneObject _invalidWordMsg;
        private Evtero.Scene.V2.SceneObject _wordInfoPanel;
        private Evtero.Scene.V2.SceneObject _payTable;
        private Evtero.Scene.V2.SceneObject _dictionary;
        private Evtero.Scene.V2.Widgets.Button _escBtn;
        public Action EscCommand;
        private Evtero.Scene.V2.BitmapTextSceneObject _scaleText;
        private Evtero.Scene.V2.Widgets.ProgressBar _scaleView;
        private Evtero.Scene.V2.SceneObject _grid;
        private Evtero.Scene.V2.Widgets.Button _noBtn;
        public Action NoCommand;
        private Evtero.Scene.V2.Widgets.Button _yesBtn;
        public Action YesCommand;
        private Evtero.Scene.V2.Widgets.ProgressBar _viewValue;
        private Evtero.Scene.V2.BitmapTextSceneObject _prizeText;
        private Evtero.Scene.V2.Widgets.Button _playBtn;
        public Action PlayCommand;
        private Evtero.Scene.V2.SceneObject _symbolArea;
        private Evtero.Scene.V2.SceneObject _wordArea;
        private Evtero.Scene.V2.BitmapTextSceneObject _transcriptionText;
        private Evtero.Scene.V2.Widgets.Button _sayBtn;
        public Action SayCommand;
        private Evtero.Scene.V2.MultilineBitmapTextSceneObject _descriptionText;
        private Evtero.Scene.V2.SceneObject _inputField;
        private Evtero.Scene.V2.Widgets.ProgressBar _wordRarity;
        private Evtero.Scene.V2.BitmapTextSceneObject _sendWordDialogWordText;
        private Evtero.Scene.V2.BitmapTextSceneObject _invalidWordMsgWordText;
        private Evtero.Scene.V2.BitmapTextSceneObject _wordInfoPanelWordText;
        private Evtero.Scene.V2.Widgets.Button _payTableCloseBtn;
        /// <summary>
        /// The two close commands are separate fields, one for the pay table and one for the
        /// dictionary.
        /// </summary>
        public Action PaytablecloseCommand;
        private Evtero.Scene.V2.Widgets.Button _dictionaryCloseBtn;
        public Action DictionarycloseCommand;
        private Evtero.Scene.V2.Widgets.BitmapTextEdit _inputFieldWordText;
        private Evtero.Scene.V2.BitmapTextSceneObject _wordRarityWordText;
    }
}
