/*
 * An event describing a fast game switch: the direction or room move, a selected game parameter
 * and a contest id.
 */
using Core.Settings;
using Core.Controllers.Infra.Events;
using Core.Utils;
 
using BRITEVEX.Shared.Common;

namespace SOLMETOR.Controllers.Game {
	public class ProcessFastSwitchGameEvent:IEvent {
		#region Nested type: SwitchType

		public enum SwitchType {
			Next,
			Prev,
		 
			NextRoom
		}

		#endregion

		public int SelectGameParameter { get; set; }
		public SwitchType SwitchTypeVal { get; set; }
		 
		public long ContestId { get; set; }

	 
	}
}
