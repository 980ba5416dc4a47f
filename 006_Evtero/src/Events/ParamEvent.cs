/*
 * Generic event that carries one value of type T, fixed at construction.
 */
namespace Evtero.Events
{
	public class ParamEvent<T> : Event
	{
		public readonly T Param;

		public ParamEvent(T param)
		{
			Param = param;
		}
	}
}
