/*
 * Provides the base for touchable buttons. It holds a Down state that raises StateChanged when it
 * changes, a Clicked event raised through DoClick, and touch dispatch with capture. A TouchEvent
 * or LongTouchEvent inside the button's area starts capture. While capture is on, every touch
 * event goes to OnTouch, until an UpEvent or CancelTouchEvent ends it.
 */
namespace Evtero.Scene.V2.Widgets
{
	using System;
	using Evtero;
	using Evtero.Components;
	using Evtero.Events;
	using Evtero.Scene.V2;

	public abstract class AbstractButton : SceneObject
	{
		#region Event
		public event Action Clicked;
		
		public event Action<bool> StateChanged;
		#endregion

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		
		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}
		
		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			// The setter goes through Down so that map writes raise StateChanged, while the getter
			// reads the field directly.
			map.Register<AbstractButton, bool>
			(
				name: "Down",
				setter: (o, v) => o.Down = v,
				getter: (o) => o._down,
				defaultValue: false
			);
			return SceneObject.RegisterProperties(map);
		}
		
		protected AbstractButton(Game game) : base(game)
		{
			_down = false;
			IsTouchable = true;
		}

		private bool _down;

		public bool Down
		{
			get
			{
				return _down;
			}
			set
			{
				if (_down != value)
				{
					_down = value;
					DoStateChanged(_down);
				}
			}
		}

		public void DoStateChanged(bool state)
		{
			if (StateChanged != null)
				StateChanged(state);
		}

		public void DoClick()
		{
			if (Clicked != null)
				Clicked();
		}

		private bool _capture;

		public override void DispatchEvent(Event e)
		{
			if (IsTouchable)
			{
				var te = e as AbstractTouchEvent;
				if (te != null)
				{
					// Only these two event kinds can start capture, so a touch that moves into the
					// area does not.
					if (te is TouchEvent || te is LongTouchEvent)
					{
						if (IsInPoint(te.Touch.Location))
						{
							this._capture = true;
						}
					}
					
					// Once captured, events that land outside the button still reach OnTouch, so a
					// release outside is seen.
					if (_capture)
					{
						OnTouch(te);
						
						// Capture is cleared after OnTouch, so the handler still receives the
						// final up or cancel event.
						if (te is UpEvent || te is CancelTouchEvent)
						{
							this._capture = false;
						}
					}
				}
			}
		}
	}
}
