/*
 * Converts ORE spin responses into SpinResponseEx. ConvertObject hands the work to
 * InitSpinRespone. That method sorts the user bet's reels by key and its win lines by line id,
 * then works out the gift and free-spin-begin flags. It also fills the bet, user status and
 * feature fields. Each call stores the user bet so that the next gift spin can tell whether free
 * spins are starting. The factory shares this instance with the ORE start-game converter.
 */
using System.Collections.Generic;
using System.Linq;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.Game;
using SpinResponse = BRITEVEX.Shared.API.Model.Game.SpinResponse;

namespace BRITEVEX.Machines.Networking.Providers
{
    internal class OreSpinResponseProvider : IProvider<SpinResponse, SpinResponseEx>
    {
        /// <summary>
        /// User bet from the most recent InitSpinRespone call; null until the first call.
        /// </summary>
        private UserBet _previousResponse;

        public SpinResponseEx ConvertObject(SpinResponse response)
        {
            var ret = new SpinResponseEx();
            InitSpinRespone(ret, response.user_bet);
            ret.IsForcedInApp = response.app_msg;
            ret.WinType = ProviderHelper.GetWinType(response.user_bet.winTypes);
            ret.RawResponse = response;
            return ret;
        }

        public void InitSpinRespone(SpinResponseEx result, UserBet userBet)
        {
            // Reels come from a dictionary, so they are ordered by key to make reel order
            // independent of enumeration order.
            result.ViewReels = ProviderHelper.FlipReels(userBet.view_reels.OrderBy(kv => kv.Key).Select(kv => kv.Value.ToArray()).ToArray());

            result.WinLines = new List<Line>();

            if (userBet.win_lines != null)
            {
                foreach (var winLine in userBet.win_lines.Values.OrderBy(p => p.line_id))
                {
                    var indexes = new List<int>();
                    // Null icons leave an empty index list instead of throwing.
                    if (winLine.icons != null)
                    {
                        indexes = winLine.icons.ToList();
                    }

                    var line = new Line
                    {
                        LineIndex = winLine.line_id,
                        IconsIndexes = indexes,
                        WinAmount = winLine.amount
                    };

                    result.WinLines.Add(line);
                }
            }

            // When present, pure_giftfree_spins replaces giftfree_spins on the incoming object
            // itself. That changed object is also the one stored as the previous response.
            if (userBet.pure_giftfree_spins != null)
            {
                userBet.giftfree_spins = userBet.pure_giftfree_spins.Value;
            }

            var isGift = userBet.giftfree_spins > 0;
            var isFreeSpinBegin = userBet.is_scatter;

            // When the flag is present, a spin is a gift spin if any of three things holds. The
            // flag is true; or the total gift, gift and total free counts are all equal (3, 3, 3);
            // or the current free spin equals a positive gift count.
            if (userBet.is_gift_spin != null)
            {
                isGift = userBet.is_gift_spin.Value || (userBet.total_giftfree_spins == userBet.giftfree_spins && userBet.total_giftfree_spins == userBet.total_free_spins) || (userBet.current_free_spin == userBet.giftfree_spins && userBet.giftfree_spins > 0);

                if (_previousResponse != null && isGift)
                {
                    // For a gift spin, begin is true when the previous bet had fewer gift spins
                    // than its current free spin, for example 2 and 5. Non-gift spins keep
                    // is_scatter.
                    isFreeSpinBegin = _previousResponse.giftfree_spins < _previousResponse.current_free_spin;
                }
            }
            else
            {
                // Without the flag, a scatter begins free spins only when the spin is not a gift.
                isFreeSpinBegin = userBet.is_scatter && !isGift;
            }

            result.FreeSpins = new FreeSpin
            {
                Count = userBet.current_free_spin,
                IsBegin = isFreeSpinBegin,
                IsGift = isGift
            };

            // ORE bets have no multiplier, so both multiplier fields are fixed at 1.
            result.Bet = new Model.Bet
            {
                Lines = userBet.lines_count,
                BetId = userBet.bet.id,
                BetValue = userBet.bet.value,
                MultiplierId = 1,
                MultiplierValue = 1
            };

            // User status is built here, not in ConvertObject. The piggy bank and don_balance are
            // copied on every call, while balance and experience are copied only when score_info
            // exists.
            result.UserStatus = new UserStatus();

            result.UserStatus.PiggyBankBalance = userBet.piggyBankBalance;

            if (userBet.score_info != null)
            {
                result.UserStatus.Balance = userBet.score_info.balance;
                result.UserStatus.Experience = userBet.score_info.experience;
            }
            result.UserStatus.DonBalance = userBet.don_balance;

            result.IsMiniBonus = userBet.isMiniBonus;
            result.ScatterPayPrizes = userBet.scatter_pays_prizes;
            result.TotalFreeSpins = userBet.total_free_spins;
            result.GiftFreeSpins = userBet.giftfree_spins;
            result.TotalGiftFreeSpins = userBet.total_giftfree_spins;
            result.IsBonus = userBet.is_bonus;
            result.BonusNumber = userBet.bonus_number;
            // A scatter counts only outside free spins, when current_free_spin is 0; a mini bonus
            // counts as a scatter in every case.
            result.IsScatter = (userBet.is_scatter && userBet.current_free_spin == 0) || result.IsMiniBonus;
            result.WinAmount = userBet.win_amount;
            result.FreeSpinsAmount = userBet.free_spins_amount;

            // Stored last, so the gift check above compares against the prior bet.
            _previousResponse = userBet;
        }
    }
}
