/*
 * Converts NRE spin results into SpinResponseEx. ConvertObject creates the response and lets
 * InitSpinRespone fill reels, lines, bet and feature fields. It then adds user status, level data
 * and the win type. The NRE start-game converter also calls InitSpinRespone, passing the last spin
 * result. Each call stores its result in _previousResponse, and the next call uses it to decide
 * whether free spins are beginning. Calls must therefore arrive in server order, and one instance
 * has to serve both paths.
 */
using System.Collections.Generic;
using System.Linq;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace BRITEVEX.Machines.Networking.Providers
{
    internal class NreSpinResponseProvider : IProvider<NreSpinResponse, SpinResponseEx>
    {
        /// <summary>
        /// Spin result from the most recent InitSpinRespone call, whether it came from a spin or
        /// from a start-game response; null until the first call.
        /// </summary>
        private NreSpinResult _previousResponse;

        public SpinResponseEx ConvertObject(NreSpinResponse response)
        {
            var ret = new SpinResponseEx();

            
            // spinResult must be non-null, because InitSpinRespone reads its reels, bet and
            // multiplier without checks.
            InitSpinRespone(ret, response.spinResult);
            // A fresh UserStatus is created on every call, so consumers never see null. Missing
            // userStatus or userLevel blocks just leave those fields at their defaults.
            ret.UserStatus = new UserStatus();

            if (response.userStatus != null)
            {
                ret.UserStatus.Balance = response.userStatus.balanceInCoins;
                ret.UserStatus.Experience = response.userStatus.experience;
                ret.UserStatus.PiggyBankBalance = response.userStatus.piggyBankBalance;
            }
            
            if (response.userLevel != null)
            {
                ret.UserStatus.Level = response.userLevel.level;
                ret.UserStatus.NextLevelExperience = response.userLevel.nextLevelExperience;
                ret.UserStatus.PrevLevelExperience = response.userLevel.prevLevelExperience;
            }

            ret.IsForcedInApp = response.isForcedInApp;
            ret.WinType = ProviderHelper.GetWinType(response.winType);
            ret.RawResponse = response;
            return ret;
        }

        public void InitSpinRespone(SpinResponseEx resp, NreSpinResult result)
        {
            resp.ViewReels = ProviderHelper.FlipReels(result.viewReels);

            resp.WinLines = new List<Line>();

            // A null winLines leaves WinLines as an empty list, not null.
            if (result.winLines != null)
            {
                foreach (var nreWinLines in result.winLines)
                {
                    var line = new ClassicLine
                    {
                        LineIndex = nreWinLines.lineId,
                        IconsIndexes = nreWinLines.icons.ToList(),
                        WinAmount = nreWinLines.winAmount,
                        IsBonus = nreWinLines.bonus,
                        IsScater = nreWinLines.scatter,
                        IsProgressive = nreWinLines.progressive,
                    };

                    resp.WinLines.Add(line);
                }
            }

            // Only these three scatter types count as free-spin scatters; MINI_GAME and every
            // other type do not.
            var isFreeSpinType = result.scatterType == "FREE_SPINS" || result.scatterType == "FREE_SPINS_WITH_PROGRESSIVE" || result.scatterType == "INCREASE_FREE_SPINS_WITHOUT_WIN";

            resp.IsBonus = result.bonus;
            // Example: scatter true with type MINI_GAME gives true. Scatter true with type
            // FREE_SPINS makes the first part false, so the result depends on IsProgressiveScatter
            // alone.
            resp.IsScatter = (result.scatter && (!isFreeSpinType || result.scatterType == "MINI_GAME")) || IsProgressiveScatter(result);
            resp.BonusChoosenRoom = result.bonusChoosenRoom;
            resp.RespinCount = result.reSpinCount;
            resp.RestoredIconsIndexes = result.restoredIconsIndexes;
            resp.TotalFreeSpins = result.totalFreeSpins;
            resp.TotalGiftFreeSpins = result.giftFreeSpins;
            // NRE results carry a single gift count, so it fills both the total and the current
            // gift fields.
            resp.GiftFreeSpins = result.giftFreeSpins;
            resp.WinAmount = result.winAmount;
            resp.FreeSpinsAmount = result.freeSpinsAmount;

            // A gift spin is one where the free-spin count equals a positive gift count. For
            // example, 3 and 3 gives true, 5 and 3 gives false, and 0 and 0 gives false.
            var isGiftSpin = result.freeSpins == result.giftFreeSpins && result.giftFreeSpins > 0;
            // Default used when there is no previous result, or when neither branch below applies:
            // a scatter of a free-spin type begins free spins.
            var freeSpinBegin = result.scatter && isFreeSpinType;
            
            if (_previousResponse != null)
            {
                if (isGiftSpin)
                {
                    // For gift spins, begin depends only on the previous result having fewer gift
                    // spins than free spins. For example, a previous 5 free and 3 gift gives true,
                    // whatever this spin's scatter says.
                    freeSpinBegin = _previousResponse.giftFreeSpins < _previousResponse.freeSpins;
                }
                else if (_previousResponse.collapsing)
                {
                    // After a collapsing spin, && binds tighter than ||. Begin is true when the
                    // previous result had no non-gift free spins and this one has some (previous 3
                    // free and 3 gift, now 10 free). It is also true when the gift count is
                    // unchanged and free spins grew (previous 4 free and 1 gift, now 7 free and 1
                    // gift). Otherwise begin is false, even on a scatter.
                    freeSpinBegin = (_previousResponse.freeSpins - _previousResponse.giftFreeSpins) == 0 && result.freeSpins > 0 ||
                                     ((_previousResponse.giftFreeSpins == result.giftFreeSpins) && result.freeSpins > _previousResponse.freeSpins);
                }
            }

            resp.FreeSpins = new FreeSpin
            {
                Count = result.freeSpins,
                IsBegin = freeSpinBegin,
                IsGift = isGiftSpin
            };

            // bet and betMultiplier are read without null checks, and the int cast drops any
            // fractional part of the multiplier value.
            resp.Bet = new Model.Bet
            {
                Lines = result.linesCount,
                BetId = result.bet.id,
                BetValue = result.bet.value,
                MultiplierId = result.betMultiplier.id,
                MultiplierValue = (int)result.betMultiplier.value
            };

            resp.SuperStacks = result.superStacks;
            resp.LastScatterChoose = result.lastScatterChoose;
            resp.FreeSpinsMultiplier = result.freeSpinsMultiplier;
            resp.FreeSpinsBonusWin = result.freeSpinsBonusWin;
            resp.InitialFsWinAmount = result.initialFsWinAmount;
            resp.IncreasingFreeSpinMultiplier = result.increasingFreeSpinMultiplier;
            resp.ScatterType = result.scatterType;
            resp.MinigameId = result.minigameId;
            resp.MinigamePoolSize = result.minigamePoolSize;
            resp.IsCollapsing = result.collapsing;
            resp.CollapsingWinAmount = result.collapsingWinAmount;
            resp.PreviousCollapsedIcons = result.previousCollapsedIcons;
            resp.FreeSpinModeId = result.freeSpinModeId;
            resp.ProgressiveStates = result.progressiveStates;
            resp.RandomWilds = result.randomWilds;
            resp.WildIconInfo = result.wildIconInfo;
            resp.RandomEventMultiplier = result.randomEventMultiplier;
            resp.ProgressiveJackpots = result.progressiveJackpots;
            resp.VdsFeatures = result.vdsFeatures;
            // Stored last, so every comparison above sees the prior spin and not this one.
            _previousResponse = result;
        }

        /// <summary>
        /// Returns true only when four conditions hold. The first active progressive must have a
        /// START_MINI_GAME checkpoint, and its currentProgress must equal progressiveSize. The spin
        /// must also be a MINI_GAME scatter with minigameId 3. Later active progressives are not
        /// examined.
        /// </summary>
        private bool IsProgressiveScatter(NreSpinResult result)
        {
            if (result.progressiveStates == null || result.progressiveStates.Length == 0)
            {
                return false;
            }

            // This returns early when nothing is active, so the First call below cannot throw for
            // lack of a match.
            if (result.progressiveStates.All(p => !p.isActive))
            {
                return false;
            }

            var activeProgressive = result.progressiveStates.First(p => p.isActive);

            if (activeProgressive.checkpoints == null || activeProgressive.checkpoints.Length == 0)
            {
                return false;
            }

            return activeProgressive.checkpoints.Any(p => p.winType == "START_MINI_GAME") 
            && activeProgressive.currentProgress == activeProgressive.progressiveSize
            && result.scatterType == "MINI_GAME" && result.minigameId == 3;
        }
    }
}
