/*
 * Maps an ORE bonus response field by field onto CommonResponse and marks it IsOld. The values are
 * converted to ints. The step history is converted by calling this same method on each entry, so
 * nested histories are handled to any depth. A null values list or a null history leaves the
 * matching field unset.
 */
using System.Linq;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace BRITEVEX.Machines.Networking.Providers
{
    internal class OreBonusResponseProvider : IProvider<BonusGameResponse, CommonResponse>
    {
        public CommonResponse ConvertObject(BonusGameResponse obj)
        {
            var ret = new CommonResponse
            {
                icons = obj.icons,
                userSelection = obj.user_selection,
                amount = obj.amount,
                levelAmount = obj.level_amount,
                totalWin = obj.win_amount,
                bonusUniqueId = obj.bonus_uid,
                bonusStateInt = obj.bonus_state,
                bonusRound = obj.bonus_round,
                bonusLevel = obj.bonus_level,
                totalbet = obj.total_bet,
                replayBonusAvailable = obj.replay_bonus,
                IsOld = true,
                multiplayer = obj.multiplier,
                winTypes = obj.winTypes,
                addInfo = obj.add_info,
                zIcons = (object[])obj.zIcons
            };

            if (obj.values != null)
            {
                // For floating values, Convert.ToInt32 rounds half to even rather than truncating,
                // so 2.5 becomes 2 and 3.5 becomes 4. Values outside the int range throw.
                ret.values = obj.values.Select(d => System.Convert.ToInt32(d)).ToArray();
            }

            if (obj.bonus_step_history != null)
            {
                ret.bonus_step_history = obj.bonus_step_history.Select(ConvertObject).ToArray();
            }

            return ret;
        }
    }
}
