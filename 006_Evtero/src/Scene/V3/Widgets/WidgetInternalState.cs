/*
 * Widget internal flag set. Normal (0) means no flags, and CaptureTouch occupies bit one.
 */
using System;

namespace Evtero.Scene.V3.Widgets
{
	[Flags]
	public enum WidgetInternalState
	{
		Normal = 0,
		CaptureTouch = 1
	}
}
