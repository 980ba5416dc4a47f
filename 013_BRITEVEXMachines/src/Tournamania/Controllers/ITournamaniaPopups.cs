/*
 * Creates tournament popups; each Popup type parameter is the result type it produces, such as the
 * intro choice or a bool for removing a game.
 */
namespace BRITEVEX.Machines.Tournamania.Controllers
{
	using Evtero;
	using Evtero.Graphics;

	using SF.Common.UI;

	using Shared.Common.Model;

	using View;

	public interface ITournamaniaPopups
	{
		Popup<IntroPopupResult> CreateStandaloneIntroPopup(SpriteFrameSheet avatar);

		Popup<Unit> CreateMaintenancePopup();

		Popup<ContestEndedPopup.ContestEndedPopupResult> CreateContestEndedPopup(string contestName);

		Popup<bool> CreateRemoveGamePopup(GameModel game);

		Popup<Unit> CreateCannontRemoveGamePopup(GameModel game);
	}
}
