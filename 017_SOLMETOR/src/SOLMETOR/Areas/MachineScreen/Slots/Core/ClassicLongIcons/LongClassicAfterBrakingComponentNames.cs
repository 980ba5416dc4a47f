/*
 * Holds the component name that the long-icon braking and after-braking systems share for the
 * per-symbol enumeration offset.
 */
using Evtero.Entities;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
	public class LongClassicAfterBrakingComponentNames
	{
		public static readonly string FinalEnumerationOffset = "FinalEnumerationOffset";
	}
}
