/*
 * Event whose only data is the Hover flag given at construction.
 */
namespace Evtero.Events
{
	public class HoverEvent : Event
	{
		public readonly bool Hover;

		public HoverEvent(bool hover)
		{
			Hover = hover;
		}
	}
}
