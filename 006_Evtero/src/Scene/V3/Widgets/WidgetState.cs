/*
 * Combinable widget flags on distinct bits; for example, Disabled | Checked equals 5. Normal means
 * no flags.
 */
using System;

namespace Evtero.Scene.V3.Widgets
{
	[Flags]
	public enum WidgetState
	{
		Normal = 0,
		Disabled = 1,
		Hover = 2,
		Checked = 4
	}
}
