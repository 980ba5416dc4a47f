/*
 * Turns a contest response into view models. BuildContest assembles the current user, a panel of
 * nearby players, the top-score list, prize-rank ranges and the other playable games. Every player
 * entry, the current user included, goes through BuildUser, which marks whether the entry is the
 * current user, whether it is in the prize zone, and which standalone avatar to load. The points
 * divider comes from dynamic config on every BuildUser call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Graphics;
using Evtero.Utils;
using DynamicConfig;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Tournamania.Model;

namespace BRITEVEX.Machines.Tournamania.Controllers
{
    public class ContestModelBuilder
    {
        private readonly ISocialNetwork _socialNetwork;
        private readonly GameSession _gameSession;
        private readonly StandaloneAvatarProvider _standaloneAvatarProvider;
        private readonly IDynamicConfig _dynamicConfig;
        private readonly GameIconViewModelBuilder _builder;

        public ContestModelBuilder(
            ISocialNetwork socialNetwork,
            GameSession gameSession,
            StandaloneAvatarProvider standaloneAvatarProvider,
            IDynamicConfig dynamicConfig, 
            GameIconViewModelBuilder builder)
        {
            _socialNetwork = socialNetwork;
            _gameSession = gameSession;
            _standaloneAvatarProvider = standaloneAvatarProvider;
            _dynamicConfig = dynamicConfig;
            _builder = builder;
        }

        public ContestUserInfoModel BuildUser(UserInfoDto dto, ContestInfoResponse contestDto, int currentUserLevel)
        {
            // An entry counts as the current user either by reference or by matching fields in
            // DtoEquals, so a copy of the current user's DTO inside nextUsers or prevUsers is
            // flagged too.
            bool isYou = (dto == contestDto.userInfoDto || DtoEquals(dto, contestDto.userInfoDto));
            bool isYouInProposed = dto.rank == -1 &&
                                   contestDto.clientContestInfoDto.totalPlayersCount >= contestDto.clientContestInfoDto.usersInSortedTh;
            // Both bounds are strict: with prizeDistributionSize 10, ranks 1 through 9 qualify and
            // rank 0 or below never does.
            bool isPremiumTerritory = dto.rank > 0 && dto.rank < contestDto.clientContestInfoDto.prizeDistributionSize;
            int pointsDivider = _dynamicConfig.Get<int>("tournamania:points_divider");

            // With saImageIndex set, the current user always gets DefaultUserAvatarId, while
            // anyone else gets their own index. Without saImageIndex, no avatar is passed.
            ContestUserInfoModel userModel = new ContestUserInfoModel(dto, this._socialNetwork.GetUserAvatarUriDelegate,
                pointsDivider, isYou, isYouInProposed, isPremiumTerritory,
                contestDto.clientContestInfoDto.usersInSortedTh,
                dto.saImageIndex.HasValue ? _standaloneAvatarProvider.LoadAvatar(isYou ? StandaloneAvatarProvider.DefaultUserAvatarId : dto.saImageIndex.Value) : null);

            return userModel;
        }

        private bool DtoEquals(UserInfoDto dto, UserInfoDto userInfoDto)
        {
            // Any two DTOs that agree on these seven fields count as the same user, because no
            // other identifier is compared.
            return dto.deltaLevel == userInfoDto.deltaLevel &&
                   dto.deltaXp == userInfoDto.deltaXp &&
                   dto.level == userInfoDto.level &&
                   dto.rank == userInfoDto.rank &&
                   dto.userPrize == userInfoDto.userPrize &&
                   dto.value == userInfoDto.value &&
                   dto.firstName == userInfoDto.firstName;
        }

        public ContestInfoModel BuildContest(ContestInfoResponse dto, int gameId, DateTime previousMeasuredEndTime, int playersOnPanelCount)
        {
            var model = new ContestInfoModel(dto, previousMeasuredEndTime) {
                Me = this.BuildUser(dto.userInfoDto, dto, dto.userInfoDto.level),
                Players = this.CreatePlayersList(dto, playersOnPanelCount)
            };

            // A null highScores yields an empty Top3 array, never null.
            model.Top3 = (dto.highScores ?? Enumerable.Empty<UserInfoDto>()).Select(h => this.BuildUser(h, dto, dto.userInfoDto.level)).ToArray();
            model.PrizeDistribution = BuildPrizeDistribution(dto.prizesDistribution);

            // Keeps the contest's other game subtypes, excluding the current gameId. Each is
            // resolved through the session, and any that are unknown, coming soon, unavailable or
            // under maintenance are dropped; the rest are ordered by unlock level.
            var games = dto.clientContestInfoDto.gameSubtypeId
                .Where(g => g != gameId)
                .Select(g => this._gameSession.Games.GetById(g))
                .Where(g => (g != null) && !g.IsComingSoon && g.IsAvailable && !g.IsMaintenance)
                .OrderBy(g => g.UnlockedFromLevel);

            model.Games = games.Select(g => this._builder.Build(g)).ToArray();

            return model;
        }

        private static List<ContestDistributionModel> BuildPrizeDistribution(double[] prizesDistribution)
        {
            if (prizesDistribution == null || prizesDistribution.Length == 0)
            {
                return new List<ContestDistributionModel>();
            }

            var result = new List<ContestDistributionModel>(10);

            // GroupBy merges equal values even when they are not adjacent, and it keeps the order
            // in which values first appear. For example, [100, 50, 50, 10] gives ranks 1–1 at 100,
            // 2–3 at 50 and 4–4 at 10.
            var grouping = prizesDistribution.GroupBy(x => x);

            var from = 1;
            int index = 0;
            foreach (var group in grouping)
            {
                var count = group.Count();
                result.Add(new ContestDistributionModel
                {
                    From = from,
                    To = from + count - 1,
                    Prize = group.Key,
                    Index = index
                });

                from += count;
                index++;
            }

            return result;
        }

        /// <summary>
        /// nextUsers go before the current user and prevUsers after, and the list never grows past
        /// playersOnPanelCount.
        /// </summary>
        private ContestUserInfoModel[] CreatePlayersList(ContestInfoResponse contestInfo, int playersOnPanelCount)
        {
            var result = new List<ContestUserInfoModel>(playersOnPanelCount);
            if (contestInfo.prevUsers != null && contestInfo.prevUsers.Any())
            {
                int someHalfPanel = playersOnPanelCount / 2;

                if (contestInfo.nextUsers != null && contestInfo.nextUsers.Any())
                {
                    // Unused space on the prevUsers side goes to nextUsers. With a panel of 7,
                    // half is 3; one prevUser makes invisibleCount 2. That takes the last 5
                    // nextUsers, then the current user, then 7 − 6 = 1 prevUser.
                    int invisibleCount = MathHelper.Clamp(someHalfPanel - contestInfo.prevUsers.Length, 0, someHalfPanel);

                    result.AddRange(contestInfo.nextUsers.Reverse().Take(someHalfPanel + invisibleCount)
                        .Reverse().Select(item => this.BuildUser(item, contestInfo, contestInfo.userInfoDto.level)));
                }

                result.Add(this.BuildUser(contestInfo.userInfoDto, contestInfo, contestInfo.userInfoDto.level));
                result.AddRange(contestInfo.prevUsers.Take(playersOnPanelCount - result.Count)
                    .Select(dto => this.BuildUser(dto, contestInfo, contestInfo.userInfoDto.level)));
            }
            else
            {
                if (contestInfo.nextUsers != null && contestInfo.nextUsers.Any())
                {
                    // Keeps only the last playersOnPanelCount − 1 nextUsers, leaving one slot for
                    // the current user. With 10 nextUsers and a panel of 5, it skips 6 and takes
                    // 4.
                    result.AddRange(contestInfo.nextUsers.Skip(Math.Max(0, contestInfo.nextUsers.Length - playersOnPanelCount + 1))
                        .Take(playersOnPanelCount - 1).Select(dto => this.BuildUser(dto, contestInfo, contestInfo.userInfoDto.level)));
                }

                result.Add(this.BuildUser(contestInfo.userInfoDto, contestInfo, contestInfo.userInfoDto.level));
            }
            return result.ToArray();
        }
    }
}
