/*
 * Wraps a scene Button as a control. Enabling makes the button touchable and posts the enabled
 * state name, "up" by default, to its state machine. Disabling clears touchable and posts the
 * disabled name, "dis" by default. A button click goes on to Clicked only when the enabled state
 * is active in the button's state machine and no Clicking handler vetoes it. Touch events are
 * re-raised through Touched. Dispose detaches the two handlers the constructor attached.
 */
using System;
using System.Linq;
using Evtero.Ext;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;


namespace SOLMETOR.UI
  {
  public class ButtonControl : AbstractControl, IButtonControl
  {
    #region Fields
   private readonly Button _button;
    private readonly string _enabledState;
    private readonly string _disabledState;
    #endregion

    #region Constructors
    public ButtonControl( Button button, string enabledState = "up", string disabledState = "dis" )
    {
      _button = button;
      _enabledState = enabledState;
      _disabledState = disabledState;

      _button.Clicked += Click;
      _button.TouchEvent += this.TouchEvent;
    }
    #endregion

    private void TouchEvent(SceneObject sceneObject, AbstractTouchEvent touchEvent)
    {
      Touched(this,touchEvent);
    }

    /// <summary>
    /// Starts with an empty handler, so TouchEvent can raise it without a null check.
    /// </summary>
    public event Action<IButtonControl, AbstractTouchEvent> Touched = (a, b) => {};

    public override void Show( )
    {
      _button.Visible = true;
    }


    public override void Hide( )
    {
      _button.Visible = false;
    }

    /// <summary>
    /// Reads the button's touchable flag, so it also reflects changes made directly on the button.
    /// </summary>
    public override bool IsEnabled
    {
      get { return _button.IsTouchable; }
    }

    protected override void OnEnabled( IControl obj )
    {
      _button.IsTouchable = true;
      _button.PostStateMachineEvent( _enabledState );
      base.OnEnabled( obj );
    }

    protected override void OnDisabled( IControl obj )
    {
      _button.IsTouchable = false;
      _button.PostStateMachineEvent( _disabledState );
      base.OnDisabled( obj );
    }

    #region Methods
    public virtual void Click( )
    {
      // The check uses the state machine's active state id, not IsEnabled, so a touchable button
      // whose machine is in another state ignores clicks.
      if ( _button.StateMachine.GetActiveStates( ).Any( s => s.Id == _enabledState ) && OnClicking( this ) )
        OnClicked( this );
    }

    /// <summary>
    /// Only the event subscriptions are removed; the wrapped button is not disposed here.
    /// </summary>
    public override void Dispose( )
    {
      _button.Clicked -= Click;
      _button.TouchEvent -= this.TouchEvent;
    }

    #endregion
    #region Interaction

    public event Func<IButtonControl, bool> Clicking;
    public event Action<IButtonControl> Clicked;
   

    public void SendEvent( Evtero.Events.Event e )
    {
      _button.SendEvent( e );
    }

    #endregion
    #region Events Handling

    protected virtual void OnClicked( IButtonControl control )
    {
      if ( Clicked == null )
        return;

      Clicked( this );
    }

    /// <summary>
    /// As with Enabling, several Clicking handlers leave only the last one's answer, and with none
    /// the click proceeds.
    /// </summary>
    protected virtual bool OnClicking( IButtonControl control )
    {
      if ( Clicking != null )
        return Clicking( control );

      return true;
    }
  }
  #endregion
  }
