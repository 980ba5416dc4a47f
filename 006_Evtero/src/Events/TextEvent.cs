/*
 * Event that carries a text string passed in at construction.
 */
namespace Evtero.Events
{
	public class TextEvent : Event
	{
		public readonly string Text;

		public TextEvent(string newText)
		{
			Text = newText;
		}
	}
}
