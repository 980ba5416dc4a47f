/*
 * Base for controls whose enable and disable each run in two phases. Enable raises Enabling, and
 * only if that returns true does it run OnEnabled, which raises Enabled. Disable works the same
 * way with Disabling and Disabled. Subclasses override OnEnabled or OnDisabled to make the actual
 * state change, then call the base so listeners are told.
 */
using System;


namespace SOLMETOR.UI
  {
  

  public abstract class AbstractControl : IControl
  {
    public virtual void Enable( )
    {
      if ( OnEnabling( this ) )
        OnEnabled( this );
    }


    public virtual void Disable( )
    {
      if ( OnDisabling( this ) )
        OnDisabled( this );
    }


    public abstract void Show( );
    public abstract void Hide( );


    public virtual bool IsEnabled
    {
      get;
      protected set;
    }


    public event Func<IControl, bool> Enabling;
    public event Action<IControl> Enabled;
    public event Func<IControl, bool> Disabling;
    public event Action<IControl> Disabled;
    public abstract void Dispose( );


    protected virtual bool OnEnabling( IControl control )
    {
      // With several Enabling handlers, the multicast call returns only the last handler's result;
      // with none, enabling goes ahead.
      if ( Enabling != null )
        return Enabling( control );

      return true;
    }


    protected virtual void OnEnabled( IControl control )
    {
      if ( Enabled != null )
        Enabled( control );
    }


    protected virtual bool OnDisabling( IControl control )
    {
      if ( Disabling != null )
        return Disabling( control );

      return true;
    }


    protected virtual void OnDisabled( IControl control )
    {
      if ( Disabled != null )
        Disabled( control );
    }
  }
  }
