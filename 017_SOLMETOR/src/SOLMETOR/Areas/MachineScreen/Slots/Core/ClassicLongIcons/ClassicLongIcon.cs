using System;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
	/// <summary>
	/// Describes a symbol that spans more than one cell: its icon index, height in cells and gap
	/// settings.
	/// </summary>
	public class ClassicLongIcon
	{
		public int Index { get; private set; }
		public int SpecialGap { get; private set; }
		public int Height { get; private set; }
		public bool Gaps { get; private set; }

		public ClassicLongIcon(int index, int specialGap, int height, bool gaps)
		{
			Index = index;
			Height = height;
			Gaps = gaps;
			SpecialGap = specialGap;
		}

		/// <summary>
		/// The icon id, the index its lower cells show and its height; the machine's gap icon
		/// follows it.
		/// </summary>
		public ClassicLongIcon(int id, int startIndex, int length)
			: this(id, startIndex, length, true)
		{
		}
	}
}
