/*
 * Treats a set of controls as one. Enabling or disabling the group calls Enable or Disable on
 * every member, Show and Hide fan out the same way, and the group counts as enabled when any
 * member is. Each member's Enabling and Disabling events get a handler that returns false while
 * Locked is set. A locked group therefore blocks its members from changing enable state, even when
 * they are called directly. SaveEnableStates records which members are enabled, and
 * RestoreEnableStates re-enables those and clears the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace SOLMETOR.UI
{
  public class ControlGroup : AbstractControl
  {
    private readonly HashSet<IControl> _controls = new HashSet<IControl>();
      private readonly HashSet<IControl> _savedEnabledControls = new HashSet<IControl>();


      public void Add( IControl control, params IControl[] controls )
    {
      this.Add( control );

      if ( controls == null )
        return;

      foreach ( var c in controls )
        this.Add( c );
    }


      public void Remove(IControl control, params IControl[] controls)
      {
          this.Remove(control);

          if (controls == null)
              return;

          foreach (var c in controls)
              this.Remove(c);
      }

    public bool Locked
    {
      get;
      set;
    }

    public override bool IsEnabled { get { return _controls.Any(control => control.IsEnabled); } }

    protected virtual void Add( IControl control )
    {
      // Null members are rejected with ArgumentException before any handler is attached.
      if ( control == null )
        throw new ArgumentException( "Can't add null control to group" );

      control.Enabling += this.CheckLock;
      control.Disabling += this.CheckLock;

      _controls.Add( control );
    }


    protected virtual void Remove( IControl control )
    {
      if ( control == null )
        throw new ArgumentException( "Can't remove null control to group" );

      control.Enabling -= this.CheckLock;
      control.Disabling -= this.CheckLock;

      _controls.Remove( control );
    }

    /// <summary>
    /// Enable is called on every saved member, even one that is still enabled. If Locked is set,
    /// those calls are refused, but the record is cleared anyway.
    /// </summary>
    public void RestoreEnableStates()
    {
      foreach (var control in _savedEnabledControls)
      {
        control.Enable();
      }

      _savedEnabledControls.Clear();
    }

    public bool SaveEnableStates()
    {
      // Returns false and keeps the existing record when one is held, so a second save before a
      // restore changes nothing. Example: with A enabled and B disabled, the save records {A}, and
      // a later restore calls only A.Enable().
      if (_savedEnabledControls.Count > 0)
        return false;

      foreach (var control in _controls.Where(control => control.IsEnabled))
        _savedEnabledControls.Add(control);

      return true;
    }

    public override void Show( )
    {
      foreach ( var control in _controls )
        control.Show( );
    }


    public override void Hide( )
    {
      foreach ( var control in _controls )
        control.Hide( );
    }


    protected override void OnEnabled( IControl obj )
    {
      foreach ( var control in _controls )
        control.Enable( );

      base.OnEnabled( obj );
    }


    protected override void OnDisabled( IControl obj )
    {
      foreach ( var control in _controls )
        control.Disable( );

      base.OnDisabled( obj );
    }


    /// <summary>
    /// Detaches the lock handlers, disposes each member and empties the member set.
    /// </summary>
    public override void Dispose( )
    {
      foreach ( var control in _controls )
      {
        control.Enabling -= this.CheckLock;
        control.Disabling -= this.CheckLock;

        control.Dispose( );
      }

      _controls.Clear( );
    }


    private bool CheckLock( IControl obj )
    {
      return !this.Locked;
    }
  }
}
