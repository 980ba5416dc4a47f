/*
 * Named signal from a sender object; the generic subclass adds a typed parameter. Because the
 * generic form derives from SignalEvent, code that handles the plain type also receives signals
 * with parameters.
 */
namespace Evtero.Events
{
	public class SignalEvent : Event
	{
		public readonly object Sender;
		public readonly string Name;

		public SignalEvent(object sender, string name)
		{
			Sender = sender;
			Name = name;
		}
	}

	public class SignalEvent<T> : SignalEvent
	{
		public readonly T Param;

		public SignalEvent(object sender, string name, T param) : base(sender, name)
		{
			Param = param;
		}
	}
}
