/*
 * Builds a contest snapshot from a server ContestInfoResponse. The end time is computed against
 * the local clock and never moves later than the previous measurement. Duration, player count,
 * jackpot, prize count, level range and membership are copied once and stay readonly. Me, Players,
 * Top3, Games and PrizeDistribution are not set here and must be filled by the caller. LeftToEnd
 * and Progress are recomputed from DateTime.Now on every read.
 */
using System;
using System.Collections.Generic;
using Evtero;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Tournamania.Model
{
    public class ContestInfoModel
    {
        public readonly long Id;

        public ContestUserInfoModel Me;

        public ContestUserInfoModel[] Players;

        public ContestUserInfoModel[] Top3;

        public readonly int PrizesCount;
        public readonly int TotalPlayers;
        public readonly double Prize;

        public readonly DateTime EndTime;

        public readonly TimeSpan Duration;

        public GameIconViewModel[] Games;

        public List<ContestDistributionModel> PrizeDistribution; // playernumber-prize

        public readonly int LevelFrom;
        public readonly int LevelTo;

        public readonly bool IsInContest;


        public readonly string Name;

        public ContestInfoModel(ContestInfoResponse contestInfo, DateTime previousMeasuredEndTime)
        {
            Id = contestInfo.Id;

            // ttf is milliseconds until the finish; for example, ttf 90000 gives an end 90 seconds
            // after construction.
            var measuredEndTime = DateTime.Now.AddMilliseconds(contestInfo.clientContestInfoDto.ttf);

            // lower time in case local time has broken
            if (measuredEndTime < previousMeasuredEndTime)
            {
                // For example, with previous 12:05:00 and measured 12:06:00, EndTime stays
                // 12:05:00.
                EndTime = measuredEndTime;
            }
            else
            {
                EndTime = previousMeasuredEndTime;
            }

            Duration = TimeSpan.FromMilliseconds(contestInfo.clientContestInfoDto.duration);
            TotalPlayers = contestInfo.clientContestInfoDto.totalPlayersCount;
            Prize = contestInfo.clientContestInfoDto.jackpot;

            PrizesCount = contestInfo.clientContestInfoDto.prizeDistributionSize;

            LevelFrom = contestInfo.clientContestInfoDto.rangeFrom;
            LevelTo = contestInfo.clientContestInfoDto.rangeTo;

            IsInContest = contestInfo.userInContest;

            Name = contestInfo.clientContestInfoDto.name;
        }

        /// <summary>
        /// Goes negative once EndTime has passed.
        /// </summary>
        public TimeSpan LeftToEnd => EndTime - DateTime.Now;

        /// <summary>
        /// Fraction of the duration still remaining: with a 10-minute Duration and 2.5 minutes
        /// left, the result is 0.25. It falls below zero after the end.
        /// </summary>
        public float Progress => LeftToEnd.Ticks / (float)Duration.Ticks;
    }
}
