// Stand-in for the game's server, which is not rebuilt here: the tournaments (contests). One contest
// runs at a time on all machines, each for ContestLength, numbered from the server's start; a
// user's score in it is what the user wins on the machines while it runs. Its jackpot is a seed and
// a share of the bets made in it; when it has ended, the first three by score win half, three tenths
// and a fifth of the jackpot, credited to their balance and kept in their winnings history.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public static readonly TimeSpan ContestLength = TimeSpan.FromMinutes(30);
        private static readonly double[] PrizeShares = { 0.5, 0.3, 0.2 };
        private const double ContestSeed = 10000;
        private const double ContestShare = 0.05;

        private readonly long _contestsStart = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        private readonly Dictionary<long, double> _contestBets = new Dictionary<long, double>();
        private readonly HashSet<long> _settledContests = new HashSet<long>();

        /// <summary>Whether guests, not only social accounts, may play the tournaments.</summary>
        public bool ContestsForGuests { get; set; } = true;

        private partial class User
        {
            public readonly Dictionary<long, double> ContestScores = new Dictionary<long, double>();
            public readonly List<ContestWin> ContestWins = new List<ContestWin>();
        }

        private class ContestWin
        {
            public long contestInstanceId;
            public int rank;
            public double amount;
            public long contestEndTs;
            public string contestName;
            public int totalPlayersCount;
            public int[] gameSubType;
        }

        private static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        private long CurrentContest
        {
            get { return (Now - _contestsStart) / (long) ContestLength.TotalMilliseconds + 1; }
        }

        private long ContestEnd(long contest)
        {
            return _contestsStart + contest * (long) ContestLength.TotalMilliseconds;
        }

        private double ContestJackpot(long contest)
        {
            double bets;
            return ContestSeed + (_contestBets.TryGetValue(contest, out bets) ? bets : 0) * ContestShare;
        }

        private void RecordContestScore(User user, SpinResult spin)
        {
            var contest = CurrentContest;
            double score, bets;
            user.ContestScores[contest] = (user.ContestScores.TryGetValue(contest, out score) ? score : 0) + spin.Win;
            _contestBets[contest] = (_contestBets.TryGetValue(contest, out bets) ? bets : 0) + spin.TotalBet;
        }

        /// <summary>The contest's players, best score first.</summary>
        private List<User> Ranking(long contest)
        {
            double score;
            return _usersByDevice.Values.Concat(_usersBySn.Values).Distinct().Where(u => u.ContestScores.TryGetValue(contest, out score) && score > 0)
                .OrderByDescending(u => u.ContestScores[contest]).ToList();
        }

        private void SettleContests()
        {
            foreach (var contest in _contestBets.Keys.Where(c => c < CurrentContest && !_settledContests.Contains(c)).ToList())
            {
                _settledContests.Add(contest);
                var ranking = Ranking(contest);
                for (var rank = 1; rank <= Math.Min(PrizeShares.Length, ranking.Count); rank++)
                {
                    var prize = ContestJackpot(contest) * PrizeShares[rank - 1];
                    ranking[rank - 1].Balance += prize;
                    ranking[rank - 1].ContestWins.Add(new ContestWin
                    {
                        contestInstanceId = contest,
                        rank = rank,
                        amount = prize,
                        contestEndTs = ContestEnd(contest),
                        contestName = ContestName(contest),
                        totalPlayersCount = ranking.Count,
                        gameSubType = _machines.Keys.ToArray()
                    });
                }
            }
        }

        private static string ContestName(long contest)
        {
            return "Tournament " + contest.ToString(CultureInfo.InvariantCulture);
        }

        private object Contest(User user, string call, Dictionary<string, string> f)
        {
            SettleContests();
            var contest = CurrentContest;
            switch (call)
            {
                case "get_contests_list.do":
                    var ranking = Ranking(contest);
                    double value;
                    user.ContestScores.TryGetValue(contest, out value);
                    var rank = ranking.IndexOf(user) + 1;
                    return new[]
                    {
                        new
                        {
                            contestListEntity = new
                            {
                                ttf = ContestEnd(contest) - Now,
                                totalPlayersCount = ranking.Count,
                                subContestId = contest,
                                gameSubtypeId = _machines.Keys.ToArray(),
                                gameTypeId = IntField(f, "gameTypeIds"),
                                duration = (long) ContestLength.TotalMilliseconds,
                                jackpot = ContestJackpot(contest),
                                fromLevel = 1,
                                toLevel = int.MaxValue,
                                name = ContestName(contest),
                                maxPlayers = int.MaxValue,
                                usersInSortedTh = ranking.Count,
                                tournament = true,
                                passedElTh = ranking.Count
                            },
                            rank,
                            prize = rank > 0 && rank <= PrizeShares.Length ? ContestJackpot(contest) * PrizeShares[rank - 1] : 0,
                            value
                        }
                    };
                case "get_contest_info.do":
                    return ContestInfo(user, LongField(f, "contestInstanceId"), IntField(f, "highScoresLimit"), IntField(f, "nextUsersLimit"));
                case "get_next_contest_countdown.do":
                    return new { secondsToStart = (ContestEnd(contest) - Now) / 1000 };
                case "get_winnings_history.do":
                    return new { totalPrizeWon = user.ContestWins.Sum(w => w.amount), totalContestWon = user.ContestWins.Count, userId = user.Id, historyItems = user.ContestWins };
                case "get_winnings_history_light.do":
                    return new { historyItemsLight = user.ContestWins.Where(w => w.contestEndTs > LongField(f, "historySinceTsInMillis")).ToList(), userId = user.Id };
                default:
                    return new { availableInSa = ContestsForGuests };
            }
        }

        private object ContestInfo(User user, long contest, int highScores, int nextUsers)
        {
            if (contest < 1 || contest > CurrentContest)
                throw new ServerError(GenericError, "no such contest");
            var ranking = Ranking(contest);
            var place = ranking.IndexOf(user);
            Func<User, object> player = u => new
            {
                firstName = u.FirstName ?? "Guest",
                userSnId = u.SnId,
                value = u.ContestScores[contest],
                rank = ranking.IndexOf(u) + 1,
                level = u.Level,
                userPrize = ranking.IndexOf(u) < PrizeShares.Length ? ContestJackpot(contest) * PrizeShares[ranking.IndexOf(u)] : 0
            };
            return new
            {
                clientContestInfoDto = new
                {
                    rangeFrom = 1,
                    rangeTo = int.MaxValue,
                    ttf = Math.Max(0, ContestEnd(contest) - Now),
                    totalPlayersCount = ranking.Count,
                    passedEligibilityThreshold = ranking.Count,
                    jackpot = ContestJackpot(contest),
                    eligibilityTh = 0,
                    sortTh = 0,
                    duration = (long) ContestLength.TotalMilliseconds,
                    name = ContestName(contest),
                    gameSubtypeId = _machines.Keys.ToArray(),
                    usersInSortedTh = ranking.Count,
                    prizeDistributionSize = PrizeShares.Length,
                    tournament = true
                },
                userInfoDto = place < 0 ? null : player(user),
                highScores = ranking.Take(highScores).Select(player).ToArray(),
                nextUsers = place < 0 ? new object[0] : ranking.Take(place).Reverse().Take(nextUsers).Reverse().Select(player).ToArray(),
                prevUsers = place < 0 ? new object[0] : ranking.Skip(place + 1).Take(nextUsers).Select(player).ToArray(),
                prizesDistribution = PrizeShares.Select(s => ContestJackpot(contest) * s).ToArray(),
                userInContest = place >= 0,
                id = contest
            };
        }
    }
}
