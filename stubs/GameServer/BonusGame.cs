// Stand-in for the game's server, which is not rebuilt here: the bonus game that a machine's rule
// gives on a spin (Machine.BonusGame). Its start shows the wheel (icons: the sectors' multiples,
// values: their prizes); each pick answers the sector stopped on (user_selection), its prize, the
// total so far and, last in icons, the picks left; the last pick, or ignoring the bonus, which plays
// the picks left, credits the total and closes it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const long BonusError = -5;
        public const long BonusPlayed = 12;
        public const int BonusOpen = 1;
        public const int BonusClosed = 2;

        private object StartBonusGame(User user, Dictionary<string, string> f)
        {
            var bonus = PendingBonus(user, GameMachine(f), BonusPlayed).Bonus;
            return new
            {
                bonus_uid = bonus.Uid,
                total_bet = bonus.TotalBet,
                icons = Machine.BonusWheel,
                values = Machine.BonusWheel.Select(m => m * bonus.TotalBet).ToArray(),
                bonus_state = BonusOpen,
                bonus_round = bonus.Sectors.Count,
                bonus_level = bonus.Sectors.Count,
                win_amount = bonus.Win,
                bonus_step_history = bonus.Sectors.Select((s, i) => BonusStep(bonus, i)).ToArray()
            };
        }

        private object NextBonusLevel(User user, Dictionary<string, string> f)
        {
            var play = PendingBonus(user, GameMachine(f), BonusPlayed);
            if (play.Bonus.Uid != LongField(f, "bonus_uid"))
                throw new ServerError(BonusError, "not this bonus game");
            play.Bonus.Pick(_random);
            return CloseIfPlayed(user, play);
        }

        private object IgnoreBonus(User user, Dictionary<string, string> f)
        {
            return PlayOut(user, PendingBonus(user, GameMachine(f), BonusPlayed));
        }

        /// <summary>The user's play on the machine with its pending bonus game; none answers noBonusCode.</summary>
        private static Machine.Play PendingBonus(User user, Machine machine, long noBonusCode)
        {
            var play = user.Play(machine);
            if (play.Bonus == null)
                throw new ServerError(noBonusCode, "no bonus game");
            return play;
        }

        /// <summary>Plays the bonus game's picks left, then credits and closes it.</summary>
        private object PlayOut(User user, Machine.Play play)
        {
            while (play.Bonus.PicksLeft > 0)
                play.Bonus.Pick(_random);
            return CloseIfPlayed(user, play);
        }

        private static object CloseIfPlayed(User user, Machine.Play play)
        {
            var bonus = play.Bonus;
            if (bonus.PicksLeft == 0)
            {
                user.Balance += bonus.Win;
                play.Bonus = null;
            }
            return BonusStep(bonus, bonus.Sectors.Count - 1);
        }

        /// <summary>The answer to a pick: the sector, its prize, the total up to it and the picks left after it.</summary>
        private static object BonusStep(Machine.BonusGame bonus, int pick)
        {
            var sector = bonus.Sectors[pick];
            var prize = Machine.BonusWheel[sector] * bonus.TotalBet;
            var left = bonus.Picks - pick - 1;
            return new
            {
                bonus_uid = bonus.Uid,
                total_bet = bonus.TotalBet,
                user_selection = sector,
                amount = prize,
                level_amount = prize,
                win_amount = bonus.Sectors.Take(pick + 1).Sum(s => Machine.BonusWheel[s] * bonus.TotalBet),
                bonus_round = pick + 1,
                bonus_level = pick + 1,
                bonus_state = left == 0 ? BonusClosed : BonusOpen,
                icons = new[] { Machine.BonusWheel[sector], left }
            };
        }
    }
}
