/*
 * Builds the game-start model from an NRE start response. It first runs the shared NRE spin
 * converter over the last spin result, then adds start-only data: reel sets, bonus state, user
 * status and the experience multiplier. Because that converter records the spin, the first live
 * spin afterwards is compared with this restored one. Level fields are not filled on this path.
 */
using System.Linq;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace BRITEVEX.Machines.Networking.Providers
{
    internal class NreStartGameResponseProvider : IProvider<NreStartGameResponse, StartGameResponseEx>
    {
        private readonly NreSpinResponseProvider _nreSpinResponseProvider;

        public NreStartGameResponseProvider(NreSpinResponseProvider nreSpinResponseProvider)
        {
            _nreSpinResponseProvider = nreSpinResponseProvider;
        }

        public StartGameResponseEx ConvertObject(NreStartGameResponse response)
        {
            var ret = new StartGameResponseEx();

            _nreSpinResponseProvider.InitSpinRespone(ret, response.lastSpinResult);
            ret.RawResponse = response;
            // Overwrites the IsBonus that InitSpinRespone set from the spin result: the bonus
            // counts as pending while the bonus game is not completed.
            ret.IsBonus = !response.bonusGameCompleted;
            // Each reel is copied into a new list. lastSpinResult, reelsToSpin and
            // freeSpinsReelsToSpin must all be non-null.
            ret.InitialReels = response.lastSpinResult.viewReels.Select(pair => pair.ToList()).ToList();
            ret.SpinedReels = response.reelsToSpin.Select(pair => pair.ToList()).ToList();
            ret.FreeSpinsReels = response.freeSpinsReelsToSpin.Select(pair => pair.ToList()).ToList();

            ret.UserStatus = new UserStatus();

            if (response.userStatus != null)
            {
                ret.UserStatus.Balance = response.userStatus.balanceInCoins;
                ret.UserStatus.Experience = response.userStatus.experience;
                ret.UserStatus.PiggyBankBalance = response.userStatus.piggyBankBalance;
            }

            // A missing multiplier defaults to 1, meaning experience is left unscaled.
            ret.ExperienceMultiplier = response.experienceMultiplier ?? 1;
            ret.IsReplayBonusDrop = response.isReplayBonusDrop;

            return ret;
        }
    }
}
