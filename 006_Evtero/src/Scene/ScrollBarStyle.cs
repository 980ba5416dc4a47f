/*
 * Scroll bar display choices. Auto is zero, so an unset field defaults to it.
 */
namespace Evtero.Scene
{
	public enum ScrollBarStyle
	{
		Auto,
		DependsContent,
		AlwaysVisible,
		Hidden,
		Manual,
		Scrollbar
	}
}
