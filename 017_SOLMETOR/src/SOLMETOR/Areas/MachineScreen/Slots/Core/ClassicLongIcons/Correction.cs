/*
 * Plain value type grouping an enumeration id, a position index and a deleted icon id, all set
 * together by its constructor.
 */
using Evtero;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
	struct Correction
	{
		public int EnumerationId;
		public int PositionIndex;
		public int DeletedIcon;

		public Correction(int enumerationId, int positionIndex, int deletedIcon)
		{
			EnumerationId = enumerationId;
			PositionIndex = positionIndex;
			DeletedIcon = deletedIcon;
		}
	}
}
