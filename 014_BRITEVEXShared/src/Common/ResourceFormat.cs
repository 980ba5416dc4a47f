/*
 * Bit flags: SupportsDx is 1 and SupportsHd is 2, so 3 means both and 0 means neither.
 */
using System;

namespace BRITEVEX.Shared.Common
{
	[Flags]
	public enum ResourceFormat
	{
		Default = 0,
		SupportsDx = 1,
		SupportsHd = 2,
	}
}
