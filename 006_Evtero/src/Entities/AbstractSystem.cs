/*
 * Base for systems that an Engine runs; a subclass implements Update. Setting Active or
 * UpdateOrder raises its change event only when the value actually changes. SystemsCollection uses
 * these events to rebuild its sorted list of active systems. Register and Unregister add the
 * system to, or remove it from, the engine's SystemCollection.
 */
using System;
using Evtero.Components;

namespace Evtero.Entities
{
	public abstract class AbstractSystem
	{
		public readonly Engine Engine;
		bool _active;
		int _updateOrder;
		
		public abstract void Update(GameTime time);

		public event Action<AbstractSystem> UpdateOrderChanged;
		public event Action<AbstractSystem> ActiveChanged;

		protected AbstractSystem(Engine engine)
		{
			Engine = engine;
			// Systems start active, and their update order defaults to 0.
			_active = true;
		}

		public bool Active
		{
			get
			{
				return _active;
			}
			set
			{
				if (_active != value)
				{
					_active = value;
					if (ActiveChanged != null)
						ActiveChanged(this);
				}
			}
		}
		public int UpdateOrder
		{
			get
			{
				return _updateOrder;
			}
			set
			{
				if (_updateOrder != value)
				{
					_updateOrder = value;
					if (UpdateOrderChanged != null)
						UpdateOrderChanged(this);
				}
			}
		}

		public void Register()
		{
			Engine.SystemCollection.Add(this);
		}

		public void Unregister()
		{
			Engine.SystemCollection.Remove(this, ComponentRemoveMode.Deinitialize);
		}
	}
}
