/*
 * Buffering is an alias of Empty (0), so only Empty and Full are distinct values.
 */
namespace Evtero.Utils
{
	public enum BufferState
	{
		Empty,
		Full,
		Buffering = Empty
	}
}
