/*
 * Holds the English texts for tournament info-panel messages. {0} and {1} are filled in with
 * string.Format, with place numbers, point counts, people passed or a time.
 */
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Components.Tournamania
{
    public class TournamentInfo
    {
        public const string SpinAndWin = "SPIN & WIN TO ENTER THE TOURNAMENT";
        /// <summary>
        /// {0} is the place number that is the last prize-winning place.
        /// </summary>
        public const string ClosePrizePLace = "{0} PLACE IS A PRIZE WINNER!";
        public const string MorePointsToGetPlace = "{0} MORE POINTS TO GET TO {1} PLACE";
        public const string PointsToPrizePlace = "{0} MORE POINTS TO GET TO {1} PLACE";
        public const string PointsToWinPrize = "ONLY {0} POINTS TO WIN A PRIZE";
        public const string PassedXPeople = "YOU JUST PASSED {0} PEOPLE!";
        public const string PassedOnePLayer = "YOU JUST PASSED 1 PLAYER!";
        public const string KeepSpinning = "ALMOST THERE! KEEP SPINNING!";
        /// <summary>
        /// {0} is a top-X threshold value.
        /// </summary>
        public const string InTopX = "YOU ARE IN THE TOP {0}! ";
        public const string InPrizeList = "YOU'RE IN! YOU'RE A PRIZE WINNER!";
        public const string KeepSpinningForBiggerPrize = "KEEP SPINNING FOR A BIGGER PRIZE";
        public const string OutOfPrizeList = "YOU'RE OUT OF THE PRIZE LIST";
        public const string InFirstPlace = "YOU'RE IN 1'ST PLACE!";
        public const string NextTournamentIn = "NEXT TOURNAMENT IN {0}";
    }
}
