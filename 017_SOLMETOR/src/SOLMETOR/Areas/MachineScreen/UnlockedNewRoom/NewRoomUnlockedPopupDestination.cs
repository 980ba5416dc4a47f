/*
 * Holds the outcome of an unlock popup: the destination type and, optionally, the game it refers
 * to.
 */
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.MachineScreen.UnlockedNewRoom
{
	public class NewRoomUnlockedPopupDestination
	{
	    public NewRoomUnlockedPopupDestinationType Type { get; set; }
        public GameModel Game { get; set; }

	    public NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType type, GameModel game = null)
	    {
	        Type = type;
	        Game = game;
	    }
	}
}
