using System;

namespace Evtero.Images
{
	/// <summary>
	/// Scaling flags that combine bitwise: Scale | Proportional is 6, and None is 0.
	/// </summary>
	[Flags]
    public enum ScaleOption
    {
        None = 0,
        Scale = 2,
        Proportional = 4
    }
}
