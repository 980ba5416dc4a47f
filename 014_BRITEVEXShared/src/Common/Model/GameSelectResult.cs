/*
 * Describes what the lobby should do after a game is selected: an action, plus the game id it
 * applies to.
 */
using System;

namespace BRITEVEX.Shared.Common.Model
{
    public class GameSelectResult
    {
        public ActionType Type;
        public int GameId;

        public enum ActionType
        {
            StartGame,
            ScrollToGame,
            ScrollToCasino,
            Logout,
            GoToHellClub,
            /// <summary>
            /// These aliases share the values of StartGame and Logout, so they compare equal to
            /// them.
            /// </summary>
            Game = StartGame,
            NavigateBackToLogin = Logout
        }
    }
}
