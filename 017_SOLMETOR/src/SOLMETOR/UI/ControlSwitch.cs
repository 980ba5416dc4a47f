/*
 * Holds two controls and starts with the first as Current. Show, Hide, enable, disable and
 * IsEnabled are all forwarded to whichever control is Current. Both members' Enabled and Disabled
 * events reassign Current, so it follows the member whose enable or disable most recently
 * completed, whoever triggered it.
 */
namespace SOLMETOR.UI
{
    public class ControlSwitch : AbstractControl
  {
    private readonly IControl[] _controls = new IControl[ 2 ];


    /// <summary>
    /// Neither argument may be null, because the constructor subscribes to events on both.
    /// </summary>
    public ControlSwitch( IControl active, IControl other)
    {
      Current = active;

      _controls[ 0 ] = active;
      _controls[ 1 ] = other;
      
      foreach ( var control in _controls )
      {
        control.Enabled += this.OnSwitch;
        control.Disabled += this.OnSwitch;
      }
    }


    public IControl Current
    {
      get;
      protected set;
    }


    public override void Show( )
    {
      Current.Show( );
    }


    public override void Hide( )
    {
      Current.Hide( );
    }


    public override bool IsEnabled
    {
      get { return Current.IsEnabled; }
    }


    protected override void OnEnabled( IControl obj )
    {
      // If the member's Enable goes through, its Enabled event sets Current to that same member,
      // so Current does not change here.
      Current.Enable( );
      base.OnEnabled( obj );
    }


    protected override void OnDisabled( IControl obj )
    {
      Current.Disable( );
      base.OnDisabled( obj );
    }


    /// <summary>
    /// Disposing the switch also disposes both members, not only the Current one.
    /// </summary>
    public override void Dispose( )
    {
      foreach ( var control in _controls )
      {
        control.Enabled -= this.OnSwitch;
        control.Disabled -= this.OnSwitch;

          control.Dispose();
      }
    }


    protected virtual void OnSwitch( IControl control )
    {
      Current = control;
    }
  }
}
