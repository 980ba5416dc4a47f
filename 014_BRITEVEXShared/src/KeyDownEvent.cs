/*
 * Event that carries a single KeyEvent for key-down handling.
 */
using Evtero.Events;
using Core.Controllers.Infra.Events;


namespace BRITEVEX.Shared
{
	public class KeyDownEvent : IEvent
	{
		public KeyEvent KeyEvent{ get; private set;}
		public KeyDownEvent(KeyEvent keyEvent)
		{
			KeyEvent = keyEvent;
		}
	}
}
