/*
 * A sharing for an unlocked machine that keeps the machine's name and id.
 */
using BRITEVEX.Shared.Gifts.Model.Sharings;

namespace BRITEVEX.Machines.Controllers.Popups
{
	public class MachineUnlockSharing : SharingBase
	{
		public readonly string MachineName;
		public readonly int MachineId;

		public MachineUnlockSharing(string machineName, int machineId)
		{
			MachineName = machineName;
			MachineId = machineId;
		}

		/// <summary>
		/// Fixed for this type, so readers know the event kind without checking the fields.
		/// </summary>
		public override SharingEvent Event
		{
			get { return SharingEvent.MachineUnlocked; }
		}
	}
}
