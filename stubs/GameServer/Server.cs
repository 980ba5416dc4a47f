// Stand-in for the game's server, which is not rebuilt here: an HTTP server on 127.0.0.1 that
// answers, in the envelopes the client parses, the calls on the path from start to a spin, keeping
// its users in memory. /vs/... is the main server, /capi/... the client API server, /coupon/... the
// coupon servers; a request is form fields (body or query) whose cmd field, or else the last path
// segment, names the call. Any other call answers an empty result.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Server : IDisposable
    {
        public const long GenericError = -1;
        public const long SessionLost = -11;
        public const long OutOfCoins = -200;
        public const long PlayerNotFound = -10000;
        public const double StartBalance = 100000;

        private static readonly string[] DeviceFields = { "udid", "guid", "android_id", "id_for_vendor", "identifier_for_advertising", "mac_address", "o_uid" };

        private enum Envelope
        {
            Main,
            ClientApi,
            Coupon,
            CouponNew,
            Plain
        }

        private readonly Dictionary<int, Machine> _machines;
        private readonly Dictionary<string, User> _usersByDevice = new Dictionary<string, User>();
        private readonly Dictionary<string, User> _usersBySession = new Dictionary<string, User>();
        private readonly Random _random = new Random();
        private long _lastUserId = 100000;
        private HttpListener _listener;
        private Task _loop;

        /// <summary>
        /// The machines whose packages the app carries (its embedded games), with their reel
        /// count, icon count, gap icon, free-spin and bonus icons and bonus picks.
        /// </summary>
        public Server()
        {
            _machines = new[]
            {
                new Machine(1000, 3, 8, 8, 0, 2, 1),
                new Machine(1001, 3, 7, 7, 0),
                new Machine(1004, 5, 15, 13, 0, 1, 3),
                new Machine(1020, 3, 7, 7, 0)
            }.ToDictionary(m => m.GameId);
        }

        public int Port { get; private set; }

        /// <summary>Starts listening on 127.0.0.1; port 0 takes a free one. Returns the port.</summary>
        public int Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port));
            _listener.Start();
            Port = port;
            _loop = Loop(_listener);
            return port;
        }

        public void Stop()
        {
            if (_listener == null)
                return;
            _listener.Close();
            _loop.Wait();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task Loop(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("  failed: {0}", e.Message);
                    context.Response.Abort();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var fields = new Dictionary<string, string>();
            AddFields(fields, HttpUtility.ParseQueryString(request.Url.Query));
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.Latin1))
                    AddFields(fields, HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }

            var segments = request.Url.AbsolutePath.Trim('/').Split('/');
            var envelope = segments[0] == "vs" ? Envelope.Main
                : segments[0] == "capi" ? Envelope.ClientApi
                : segments[0] == "coupon" ? (segments.Length > 1 && segments[1] == "coupons" ? Envelope.CouponNew : Envelope.Coupon)
                : Envelope.Plain;
            string call;
            if (!fields.TryGetValue("cmd", out call))
                call = segments[segments.Length - 1];
            Console.WriteLine("{0} {1} [{2}]", request.HttpMethod, request.Url.AbsolutePath, call);

            string body;
            try
            {
                body = Answer(envelope, call, fields);
            }
            catch (ServerError e)
            {
                Console.WriteLine("  error {0}: {1}", e.Code, e.Message);
                body = JsonConvert.SerializeObject(ErrorEnvelope(envelope, e.Code, e.Message));
            }

            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static void AddFields(Dictionary<string, string> fields, NameValueCollection values)
        {
            foreach (var key in values.AllKeys.Where(k => k != null))
                fields[key] = values[key];
        }

        private string Answer(Envelope envelope, string call, Dictionary<string, string> f)
        {
            object result;
            if (Outage != 0)
                throw new ServerError(Outage, Outage == Maintenance ? "server under maintenance" : "client must update");
            switch (call)
            {
                case "ALTERNATIVE_LOGIN":
                    result = Login(f);
                    break;
                case "ALTERNATIVE_REGISTER":
                    result = Register(f);
                    break;
                case "GET_USER_INFO":
                    result = UserInfo(SessionUser(f));
                    break;
                case "GET_GAMES_INFO":
                    SessionUser(f);
                    result = _machines.Values.Select((m, i) => GameInfo(m, i)).ToDictionary(g => g.game_type_id.ToString(CultureInfo.InvariantCulture));
                    break;
                case "START_GAME":
                    result = StartGame(SessionUser(f), f);
                    break;
                case "SPIN":
                    result = Spin(SessionUser(f), f);
                    break;
                case "startGame":
                    result = NreStartGame(SessionUser(f), f);
                    break;
                case "processBetAction":
                    result = ProcessBetAction(SessionUser(f), f);
                    break;
                case "DISMISS_REPLAY_BONUS":
                    result = DropReplayBonus(SessionUser(f), f);
                    break;
                case "get_available_features.do":
                    SessionUser(f);
                    result = AvailableFeatures(f);
                    break;
                case "promotions":
                    SessionUser(f);
                    // The promotion list is a plain response: a bare list, no envelope.
                    return JsonConvert.SerializeObject(ActivePromotions());
                case "getMegaBonusValues.do":
                    result = MegaBonusValues(SessionUser(f), Field(f, "bonusType"));
                    break;
                case "checkForHourlyBonus.do":
                    result = SessionUser(f).HourlyBonusInfo();
                    break;
                case "collectBonus.do":
                    result = envelope == Envelope.Main ? CollectRateUsReward(SessionUser(f)) : CollectBonus(SessionUser(f), f);
                    break;
                case "spinMegaBonus.do":
                    result = SpinMegaBonus(SessionUser(f), Field(f, "bonusType"));
                    break;
                case "needRecover.do":
                    result = NeedRecover(SessionUser(f));
                    break;
                case "getUserBonuses.do":
                    result = UserBonuses(SessionUser(f));
                    break;
                case "rejectBonus.do":
                    SessionUser(f).SystemGifts.RemoveAll(g => g.bonusId == LongField(f, "bonusId"));
                    result = null;
                    break;
                case "dataSaverGet.do":
                    string saved;
                    result = SessionUser(f).Saved.TryGetValue(Field(f, "saverType") ?? string.Empty, out saved) ? saved : "0";
                    break;
                case "dataSaverPost.do":
                    SessionUser(f).Saved[Field(f, "saverType") ?? string.Empty] = Field(f, "data") ?? "0";
                    result = new object();
                    break;
                case "getPiggyBank.do":
                    result = PiggyBank(SessionUser(f));
                    break;
                case "markPiggyBankPopupShown.do":
                    SessionUser(f).PiggyPopupShown = true;
                    result = new object();
                    break;
                case "getPiggyBankPaymentToken.do":
                    result = PiggyBankPaymentToken(SessionUser(f));
                    break;
                case "getPaymentPage.do":
                    result = PaymentPage(f);
                    break;
                case "createTransaction.do":
                    result = CreateTransaction(f);
                    break;
                case "updateTransaction.do":
                    result = UpdateTransaction(f);
                    break;
                case "getTransactionStatus.do":
                    result = GetTransactionStatus(f);
                    break;
                case "getProgressiveJackpots.do":
                    SessionUser(f);
                    result = _machines.Values.ToDictionary(m => m.GameId.ToString(CultureInfo.InvariantCulture), m => new[] { m.JackpotDto() });
                    break;
                case "getGameProgressiveJackpots.do":
                    SessionUser(f);
                    var jackpotMachine = GameMachine(f, "gameId");
                    result = new { gameId = jackpotMachine.GameId, jackpots = new[] { jackpotMachine.JackpotDto() } };
                    break;
                case "GET_USER_MESSAGES":
                    result = UserMessages(SessionUser(f));
                    break;
                case "UPDATE_LAST_MESSAGE_ID":
                case "UPDATE_USER_INFO":
                case "UPDATE_MOBILE_USER_INFO":
                case "UPDATE_REMINDER_TS":
                case "notifyClientEvent.do":
                    result = UpdateUser(SessionUser(f), call, f);
                    break;
                case "GET_HIGH_SCORES":
                    SessionUser(f);
                    result = Highscores(f);
                    break;
                case "LOGIN_REGISTER":
                    return JsonConvert.SerializeObject(SocialLogin(f));
                case "ASSOCIATION":
                    result = Associate(SessionUser(f), f);
                    break;
                case "user_tier_info.do":
                    result = SessionUser(f).TierInfo();
                    break;
                case "tiers_info.do":
                    SessionUser(f);
                    result = TiersInfo();
                    break;
                case "get_contests_list.do":
                case "get_contest_info.do":
                case "get_next_contest_countdown.do":
                case "get_winnings_history.do":
                case "get_winnings_history_light.do":
                case "get_contests_settings.do":
                    result = Contest(SessionUser(f), call, f);
                    break;
                case "get_po_initial_data.do":
                case "check_active_offer.do":
                case "handle_triggered_event.do":
                    result = PersonalOffer(SessionUser(f), call, f);
                    break;
                case "START_BONUS_GAME":
                    result = StartBonusGame(SessionUser(f), f);
                    break;
                case "GET_NEXT_BONUS_LEVEL":
                    result = NextBonusLevel(SessionUser(f), f);
                    break;
                case "IGNORE_CURREN_BONUS":
                    result = IgnoreBonus(SessionUser(f), f);
                    break;
                case "getTodayRecievers.do":
                    result = TodayReceivers(SessionUser(f));
                    break;
                case "getValidateUserCoupons.do":
                    return UserCoupons(SessionUser(f), f);
                case "createAndSendCoupon.do":
                    result = SendCoupon(SessionUser(f), f);
                    break;
                case "collect":
                    result = CollectCoupon(SessionUser(f), f);
                    break;
                case "collectAllCoupons.do":
                    result = CollectAllCoupons(SessionUser(f), f);
                    break;
                case "userStats":
                    result = UserStats(SessionUser(f), f);
                    break;
                case "collect_coupon":
                    result = GainCoupon(SessionUser(f), f);
                    break;
                case "collect_all_coupons":
                    result = GainAllCoupons(SessionUser(f), f);
                    break;
                case "createCoupon.do":
                    result = SharingCoupon(SessionUser(f), f);
                    break;
                case "create_event_coupon":
                    result = SharingVsCoupon(SessionUser(f), f);
                    break;
                case "rejectCoupon.do":
                    result = RejectCoupon(SessionUser(f), f);
                    break;
                case "COLLECT_ADDITIONAL_GIFT":
                    result = LucyGift(SessionUser(f));
                    break;
                case "COLLECT_REWARD_FOR_UPDATE":
                    result = RewardForUpdate(SessionUser(f));
                    break;
                case "inviteFriends.do":
                    result = InviteFriends(SessionUser(f), f);
                    break;
                case "getInvitedFriends.do":
                    result = InvitedFriends(SessionUser(f));
                    break;
                default:
                    result = new object();
                    break;
            }
            return JsonConvert.SerializeObject(ResultEnvelope(envelope, result));
        }

        private static object ResultEnvelope(Envelope envelope, object result)
        {
            switch (envelope)
            {
                case Envelope.Main:
                    return new { result, service = new { errorCode = 0L, code = 0L } };
                case Envelope.ClientApi:
                    return new { result, resultCode = 0L, code = 0L };
                case Envelope.Coupon:
                    return new { result, code = 0L };
                default:
                    return result;
            }
        }

        private static object ErrorEnvelope(Envelope envelope, long code, string message)
        {
            switch (envelope)
            {
                case Envelope.Main:
                    return new { result = (object) null, service = new { errorCode = code, code, error_desc = message } };
                case Envelope.ClientApi:
                    return new { result = (object) null, resultCode = code, code };
                default:
                    return new { code };
            }
        }

        private object Login(Dictionary<string, string> f)
        {
            User user;
            if (!_usersByDevice.TryGetValue(Device(f), out user))
                throw new ServerError(PlayerNotFound, "player not found");
            NewSession(user);
            return new
            {
                user_id = user.Id.ToString(CultureInfo.InvariantCulture),
                session_id = user.SessionId,
                installation_ts = user.Created,
                welcome_bonus = 0.0,
                is_associated = user.SnId != null,
                last_reminder_ts = user.LastReminderTs,
                trs_state = false,
                soft_update = false
            };
        }

        private object Register(Dictionary<string, string> f)
        {
            var device = Device(f);
            User user;
            if (!_usersByDevice.TryGetValue(device, out user))
            {
                user = new User { Id = ++_lastUserId, Balance = StartBalance, Created = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                _usersByDevice[device] = user;
            }
            NewSession(user);
            return new { user_id = user.Id, session_id = long.Parse(user.SessionId, CultureInfo.InvariantCulture), is_associated = false };
        }

        private void NewSession(User user)
        {
            if (user.SessionId != null)
                _usersBySession.Remove(user.SessionId);
            user.SessionId = _random.NextInt64(1, long.MaxValue).ToString(CultureInfo.InvariantCulture);
            _usersBySession[user.SessionId] = user;
        }

        private static string Device(Dictionary<string, string> f)
        {
            var device = DeviceFields.Select(name => Field(f, name)).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            if (device == null)
                throw new ServerError(GenericError, "no device id");
            return device;
        }

        private User SessionUser(Dictionary<string, string> f)
        {
            User user;
            if (!_usersBySession.TryGetValue(Field(f, "session_id") ?? Field(f, "sessionId") ?? string.Empty, out user))
                throw new ServerError(SessionLost, "session lost");
            return user;
        }

        private object UserInfo(User user)
        {
            return new
            {
                balance = user.Balance,
                level = user.Level,
                experience = user.Experience,
                prev_level_experience = user.PrevLevelExperience,
                next_level_experience = user.NextLevelExperience,
                level_reward = (int) User.LevelReward(user.Level),
                next_level_reward = (int) User.LevelReward(user.Level + 1),
                first_name = user.FirstName ?? "Guest",
                last_name = user.LastName ?? string.Empty,
                max_bet = (int) user.MaxBet,
                special_bonus = (int) user.HourlyBonusValue(),
                special_bonus_counter = user.BonusCounter,
                max_special_bonus_count = User.MegaBonusStep,
                time_till_next_bonus = user.SecondsToBonus,
                mega_bonus_up_to = (int) MegaBonusValues(user, "MEGA_BONUS").totalMaxMegaBonusValue,
                rate_us_status = user.RateUsCollected ? "COLLECT_INTERVAL_NOT_EXPIRED" : "READY"
            };
        }

        private static GameInfoDto GameInfo(Machine machine, int position)
        {
            return new GameInfoDto
            {
                game_type_id = machine.GameId,
                generic_game_type_id = machine.GameId,
                game_type_name = "Machine " + machine.GameId,
                game_desc = "Machine " + machine.GameId,
                game_type_resource_file = "game" + machine.GameId + ".zip",
                game_version = "1.0",
                icon_version = "1.0",
                min_app_version = "0.0",
                level_type = 1,
                is_open_by_level = 1,
                default_bet_value_id = 1,
                default_lines_count = machine.LinesCount,
                game_position = position,
                room_type = 1,
                is_gift_allowed = true
            };
        }

        private object StartGame(User user, Dictionary<string, string> f)
        {
            var machine = GameMachine(f);
            var play = user.Play(machine);
            return new
            {
                lines_count = machine.LinesCount,
                multiplier = 1,
                bets_info = Enumerable.Range(1, Machine.BetValues.Length).ToDictionary(id => id, id => new { id, level_id = Machine.BetLevels[id - 1], value = Machine.BetValues[id - 1] }),
                reels_to_spin = machine.ReelsToSpin(),
                is_user_has_bonus = play.Bonus != null,
                user_bet = UserBet(user, play.BetId, play.Lines, play.View ?? machine.View(new int[machine.Reels]), new List<Machine.WinLine>(), play, 0)
            };
        }

        /// <summary>
        /// Plays one spin by the machine's rules (see User.Spin): a paid spin, or the next of the
        /// free spins the machine holds for the user; a pending bonus game must be played first.
        /// </summary>
        private object Spin(User user, Dictionary<string, string> f)
        {
            var spin = PlaySpin(user, GameMachine(f), IntField(f, "bet_id"), IntField(f, "lines_count"));
            return new { app_msg = false, is_developer_mode = false, is_maintenance = false, user_bet = UserBet(user, spin.BetId, spin.Lines, spin.View, spin.Wins, spin.Play, spin.FreeSpinsWon) };
        }

        private static object UserBet(User user, int betId, int lines, Dictionary<int, int[]> view, List<Machine.WinLine> wins, Machine.Play play, int freeSpinsWon)
        {
            return new
            {
                bet = new { id = betId, value = Machine.BetValues[betId - 1] },
                lines_count = lines,
                view_reels = view,
                win_lines = wins.ToDictionary(w => w.line_id),
                win_amount = wins.Sum(w => w.amount),
                is_scatter = freeSpinsWon > 0,
                is_bonus = play.Bonus != null,
                current_free_spin = play.FreeSpinsLeft,
                total_free_spins = play.FreeSpinsTotal,
                free_spins_amount = play.FreeSpinsWin,
                piggyBankBalance = user.PiggyBalance,
                winTypes = new int[0],
                multiplier = 1,
                score_info = new
                {
                    balance = user.Balance,
                    experience = user.Experience,
                    level = user.Level,
                    prev_level_experience = user.PrevLevelExperience,
                    next_level_experience = user.NextLevelExperience,
                    current_level_reward = User.LevelReward(user.Level),
                    next_level_reward = User.LevelReward(user.Level + 1)
                }
            };
        }

        private Machine GameMachine(Dictionary<string, string> f, string field = "game_id")
        {
            return GameMachine(IntField(f, field));
        }

        private Machine GameMachine(int gameId)
        {
            Machine machine;
            if (!_machines.TryGetValue(gameId, out machine))
                throw new ServerError(GenericError, "unknown game");
            return machine;
        }

        private static string Field(Dictionary<string, string> f, string name)
        {
            string value;
            return f.TryGetValue(name, out value) ? value : null;
        }

        private static int IntField(Dictionary<string, string> f, string name)
        {
            int value;
            return int.TryParse(Field(f, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private partial class User
        {
            public long Id;
            public string SessionId;
            public double Balance;
            public double Experience;
            public int Level = 1;
            public long Created;
            public readonly Dictionary<string, string> Saved = new Dictionary<string, string>();
            public readonly List<Transaction> Transactions = new List<Transaction>();
            public DateTimeOffset? LucyCollected;
            public bool RewardForUpdateCollected;
            public readonly List<string> InvitedFriends = new List<string>();
            public DateTimeOffset? FirstInvite;
        }

        /// <summary>The fields of a GET_GAMES_INFO entry this server fills.</summary>
        private class GameInfoDto
        {
            public int game_type_id;
            public int generic_game_type_id;
            public string game_type_name;
            public string game_desc;
            public string game_type_resource_file;
            public string game_version;
            public string icon_version;
            public string min_app_version;
            public int level_type;
            public int is_open_by_level;
            public int default_bet_value_id;
            public int default_lines_count;
            public int game_position;
            public int room_type;
            public bool is_gift_allowed;
        }

        private class ServerError : Exception
        {
            public readonly long Code;

            public ServerError(long code, string message) : base(message)
            {
                Code = code;
            }
        }
    }
}
