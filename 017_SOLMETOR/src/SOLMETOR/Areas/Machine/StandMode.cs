using Evtero;

namespace SOLMETOR.Areas.Machine
{
	/// <summary>
	/// Test-stand switch, off in the game. When on, bonus games are skipped and an unknown machine
	/// id gets a generic slot of SlotSize (Height reels, Width lines).
	/// </summary>
	public static class StandMode
	{
		public static bool On;

		public static Size SlotSize = new Size(3, 5);
	}
}
