/*
 * Carries a SharingBase as an IEvent, so a sharing can go wherever an IEvent is expected.
 */
using Core.Controllers.Infra.Events;
using BRITEVEX.Shared.Gifts.Model.Sharings;

namespace BRITEVEX.Machines.Controllers.Events
{
	public class GiftSharingEvent : IEvent
	{
		public readonly SharingBase Sharing;

		public GiftSharingEvent(SharingBase sharing)
		{
			Sharing = sharing;
		}
	}
}
