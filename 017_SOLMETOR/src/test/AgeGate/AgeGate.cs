using System;
using Evtero.Scene.V2;
using Evtero.Events;
using Evtero.Utils;
using Evtero.Scene.V2.Widgets;

namespace test.AgeGate
{
    /// <summary>
    /// The scene file at this path must contain every id looked up in InitializeComponents.
    /// PerLocalization is the constructor mode this screen is registered with.
    /// </summary>
    [SF.Common.UI.SceneResource( "test/AgeGate/sceneAgeGate@.object", SF.Common.UI.ScreenConstructor.PerLocalization )]
    public class AgeGate : SF.Common.UI.UIControl
    {
        public AgeGate( Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager )
            :
            base( rootSceneObject, contentManager )
        {
        }

        /// <summary>
        /// Each lookup searches inside the object found before it. So Mode must be found before
        /// Content, and Content before InputAge, or the later lookups have nothing to search.
        /// </summary>
        protected override void InitializeComponents()
        {
            this._mode =  _sceneObject.FindById< Evtero.Scene.V2.SceneObject >( "Mode" ); 
            this._content =  _mode.FindById< Evtero.Scene.V2.SceneObject >( "Content" ); 
            this._validateBtn =  _content.FindById< Evtero.Scene.V2.Widgets.Button >( "ValidateBtn" ); 
            // The handler reads ValidateCommand at click time, not at hook-up time. A command
            // assigned after initialization still fires, and a click with no command assigned does
            // nothing.
            _validateBtn.Clicked += () => { if( this.ValidateCommand != null ) { this.ValidateCommand(); }};
            this._inputAge =  _content.FindById< Evtero.Scene.V2.SceneObject >( "InputAge" ); 
            this._exitBtn =  _content.FindById< Evtero.Scene.V2.Widgets.Button >( "ExitBtn" ); 
            // ExitCommand is a public field, so assigning it replaces any earlier handler rather
            // than adding to it.
            _exitBtn.Clicked += () => { if( this.ExitCommand != null ) { this.ExitCommand(); }};
            // AgeTxt and TimerText sit under InputAge, not Content. Moving them in the scene means
            // changing which parent is searched here.
            this._ageTxt =  _inputAge.FindById< Evtero.Scene.V2.Widgets.BitmapTextEdit >( "AgeTxt" ); 
            this._timerText =  _inputAge.FindById< Evtero.Scene.V2.BitmapTextSceneObject >( "TimerText" ); 
            // The base call comes after every field is assigned, so base initialization sees the
            // controls already bound.
            base.InitializeComponents();
        }


        ///<summary>
        ///From state 'default'
        ///Sends an event with name 'input_text'
        ///</summary>
        public void Mode_InputText(  ) 
        { 
            // All Mode_ methods drive the same state machine on the Mode object. Each summary
            // names the state its event is sent from.
            _mode.StateMachine.SendEvent( new ParamEvent<string>( @"input_text")); 
        } 

        ///<summary>
        ///From state 'input'
        ///Sends an event with name 'input_text_go_up'
        ///</summary>
        public void Mode_InputTextGoUp(  ) 
        { 
            _mode.StateMachine.SendEvent( new ParamEvent<string>( @"input_text_go_up")); 
        } 

        ///<summary>
        ///From state 'input'
        ///Sends an event with name 'input_text_go_down'
        ///</summary>
        public void Mode_InputTextGoDown(  ) 
        { 
            _mode.StateMachine.SendEvent( new ParamEvent<string>( @"input_text_go_down")); 
        } 

        ///<summary>
        ///From state 'age_number'
        ///Sends an event with name 'not_required'
        ///</summary>
        public void Mode_NotRequired(  ) 
        { 
            _mode.StateMachine.SendEvent( new ParamEvent<string>( @"not_required")); 
        } 

        ///<summary>
        ///From state 'age_number'
        ///Sends an event with name 'max_number'
        ///</summary>
        public void Mode_MaxNumber(  ) 
        { 
            // Both not_required and max_number are listed from state 'age_number'. Which one
            // applies is left to the caller.
            _mode.StateMachine.SendEvent( new ParamEvent<string>( @"max_number")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void Mode_Content_ValidateBtn_Up(  ) 
        { 
            _validateBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Down'
        ///Sends an event with name 'dis'
        ///</summary>
        public void Mode_Content_ValidateBtn_Dis(  ) 
        { 
            // The validate and exit buttons each have their own state machine, so disabling one
            // leaves the other unchanged.
            _validateBtn.StateMachine.SendEvent( new ParamEvent<string>( @"dis")); 
        } 

        ///<summary>
        ///From state 'Up'
        ///Sends an event with name 'up'
        ///</summary>
        public void Mode_Content_ExitBtn_Up(  ) 
        { 
            _exitBtn.StateMachine.SendEvent( new ParamEvent<string>( @"up")); 
        } 

        ///<summary>
        ///From state 'Down'
        ///Sends an event with name 'dis'
        ///</summary>
        public void Mode_Content_ExitBtn_Dis(  ) 
        { 
            _exitBtn.StateMachine.SendEvent( new ParamEvent<string>( @"dis")); 
        } 

        private Evtero.Scene.V2.SceneObject _mode;
        private Evtero.Scene.V2.SceneObject _content;
        private Evtero.Scene.V2.Widgets.Button _validateBtn;
        public Action ValidateCommand;
        private Evtero.Scene.V2.SceneObject _inputAge;
        private Evtero.Scene.V2.Widgets.Button _exitBtn;
        public Action ExitCommand;
        private Evtero.Scene.V2.Widgets.BitmapTextEdit _ageTxt;
        private Evtero.Scene.V2.BitmapTextSceneObject _timerText;
    }
}
