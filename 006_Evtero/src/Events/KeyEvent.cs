/*
 * Event for a keyboard key, pairing its Keys code with the KeyState it was raised with.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public class KeyEvent : Event
	{
		public readonly Keys KeyCode;
		public readonly KeyState State;

		public KeyEvent(Keys code, KeyState st)
		{
			KeyCode = code;
			State = st;
		}
	}
}
