/*
 * Converts an ORE start-game response into StartGameResponseEx: shared spin fields come from the
 * embedded user_bet through OreSpinResponseProvider, then start-only data is added, including
 * initial and spinnable reels, the experience multiplier, the replay-bonus flag and any pending
 * multiply-win state. The raw response is kept on the result.
 */
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.Game;
using System.Linq;

namespace BRITEVEX.Machines.Networking.Providers
{
    using ReelsEngine.BaseGame.ReelNetAPI;

    internal class OreStartGameResponseProvider : IProvider<StartGameResponse, StartGameResponseEx>
    {
        private readonly OreSpinResponseProvider _oreSpinResponseProvider;
        private readonly OreMultiplyWinStartProvider _oreMultiplyWinStartProvider;

        public OreStartGameResponseProvider(OreSpinResponseProvider oreSpinResponseProvider, OreMultiplyWinStartProvider oreMultiplyWinStartProvider)
        {
            _oreSpinResponseProvider = oreSpinResponseProvider;
            _oreMultiplyWinStartProvider = oreMultiplyWinStartProvider;
        }

        public StartGameResponseEx ConvertObject(StartGameResponse response)
        {
            var spinResponseEx = new StartGameResponseEx();
            
            // Runs first, so the assignments below override anything it set on the same fields.
            _oreSpinResponseProvider.InitSpinRespone(spinResponseEx, response.user_bet);

            spinResponseEx.IsBonus = response.is_user_has_bonus;

            // view_reels entries are sorted by key, so reel order follows the keys rather than
            // dictionary enumeration order.
            spinResponseEx.InitialReels =
                response.user_bet.view_reels.OrderBy(kv => kv.Key).Select(kv => kv.Value.ToList()).ToList();
            spinResponseEx.SpinedReels = response.reels_to_spin.Select(r => r.ToList()).ToList();

            // A missing xp_multiplier defaults to 1.
            spinResponseEx.ExperienceMultiplier = response.user_bet.xp_multiplier ?? 1d;
            spinResponseEx.IsReplayBonusDrop = response.replay_bonus_drop;

            if (response.don_object != null)
            {
                spinResponseEx.MultiplyWin = _oreMultiplyWinStartProvider.ConvertObject(response.don_object);
                // Marked as restored from the server, and as started only when its card array is
                // non-empty.
                spinResponseEx.MultiplyWin.Restored = true;
                spinResponseEx.MultiplyWin.Start = response.don_object.cards_array.Length > 0;
            }

            // Mutates the incoming response: a zero bet multiplier takes the top-level multiplier
            // if positive, else 1; 0 with top-level 3 gives 3, 0 with 0 gives 1. This runs after
            // InitSpinRespone has read user_bet, and the changed object is what RawResponse holds.
            if (response.user_bet.multiplier == 0)
            {
                response.user_bet.multiplier = response.multiplier > 0 ? response.multiplier : 1;
            }

            spinResponseEx.RawResponse = response;
            
            return spinResponseEx;
        }
    }
}
