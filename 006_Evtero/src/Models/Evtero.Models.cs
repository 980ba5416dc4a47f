/*
 * Bit flags for mask models; EnableNearest combines Enable and Nearest into the value 3.
 */
using System;
using Evtero.Particles;

namespace Evtero.Models
{
	[Flags]
	public enum MaskModelFlags
	{
		None = 0,

		Enable = 1 << 0,
		Nearest = 1 << 1,

		Dirty = 1 << 2,

		EnableNearest = Enable | Nearest,
	}
}
