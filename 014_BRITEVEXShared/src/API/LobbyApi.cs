/*
 * Turns the lobby client's server operations into typed async calls. These cover game and jackpot
 * info, user and tier data, messages, saved values, payment transactions, gifts and coupons,
 * promotions, personal offers, the piggy bank and contests. Almost every method builds its request
 * inside a factory lambda from the shared game session and device info and hands it, with a route,
 * to a request helper inherited from LobbyRawApi. Some methods chain these calls, such as the
 * coupon flows that list gifts and then collect each one. Contest calls alone drive a shared
 * maintenance flag, which is changed on the game thread and announced through
 * ServerMaintenanceChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SF.Common.SocialNetwork;
using Communicator.Core;
using Core.Http;
using Evtero;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.API.Model.PiggyBank;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Economy;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Payments.DeviceData;
using BRITEVEX.Shared.Payments.Model;
using Status = BRITEVEX.Shared.Payments.Model.TransactionStatusReason;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using VDS.Common;

namespace BRITEVEX.Shared.API
{
    /// <summary>
    /// One object serves as the implementation of all six service interfaces, so each caller sees
    /// the same session, device info and maintenance state.
    /// </summary>
    public class LobbyApi : LobbyRawApi, IPersonalOffersServiceApi, IPiggyBankServiceApi, IPromotionsApi, IGiftApi, IPaymentServiceApi, IContestApi
    {
        /// <summary>
        /// Source of the user id, session id, social network id, client type, login mode and user
        /// level that almost every request copies in.
        /// </summary>
        private readonly GameSession _gameSession;
        /// <summary>
        /// Thread onto which maintenance flag changes are marshaled, so the flag and its event are
        /// only touched on that thread.
        /// </summary>
        private readonly IThreadEnvironment _gameThreadEnvironment;
        /// <summary>
        /// Fills device identification into the mobile user info request before it is sent.
        /// </summary>
        private readonly IIdService _idService;
        /// <summary>
        /// Provides the Guid sent with the mobile user info update.
        /// </summary>
        private readonly AppSettings _appSettings;

        /// <summary>
        /// Personal offer routes go through the Infrastructure communicator, unlike the piggy bank
        /// and promotions routes, which use Main.
        /// </summary>
        protected static readonly RpcAddress GetPersonalOffersInitialDataRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/personaloffer/get_po_initial_data.do");
        protected static readonly RpcAddress CheckActiveOfferRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/personaloffer/check_active_offer.do");
        protected static readonly RpcAddress HandleTriggeredEventRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/personaloffer/handle_triggered_event.do");
        protected static readonly RpcAddress PurchaseOfferRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/personaloffer/purchase_offer.do");
        protected static readonly RpcAddress CloseOfferRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/personaloffer/close_offer.do");

        private static readonly RpcAddress GetPiggyBankRpc = new RpcAddress(ServerCommunicator.Main, "piggybank/getPiggyBank.do");

        private static readonly RpcAddress GetPiggyBankPaymentTokenRpc = new RpcAddress(ServerCommunicator.Main, "piggybank/getPiggyBankPaymentToken.do");

        /// <summary>
        /// This route is marked with WithExpectNullData, unlike the other two piggy bank routes.
        /// </summary>
        private static readonly RpcAddress MarkPiggyBankPopupShownRpc = new RpcAddress(ServerCommunicator.Main, "piggybank/markPiggyBankPopupShown.do").WithExpectNullData();

        /// <summary>
        /// Promotions is the only route here that is sent as a GET with its fields placed in the
        /// query string, not as the default request placement.
        /// </summary>
        protected static readonly RpcAddress PromotionsRpc = new RpcAddress(ServerCommunicator.Main, "api/promotions", RequestPlacement.Query, HttpMethod.GET);

        /// <summary>
        /// The three payment transaction routes; UpdateTransactionRpc also carries cancellations,
        /// and UpdateTransaction gives it a per-call timeout.
        /// </summary>
        protected static readonly RpcAddress CreateTransactionRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/paymentservice/transaction/createTransaction.do");
        protected static readonly RpcAddress GetTransactionStatusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/paymentservice/transaction/getTransactionStatus.do");
        protected static readonly RpcAddress UpdateTransactionRpc = new RpcAddress(ServerCommunicator.Infrastructure, "public/paymentservice/transaction/updateTransaction.do");
        /// <summary>
        /// Backs IsMaintenance; written only inside the action that SwitchMaintenance marshals to
        /// the game thread.
        /// </summary>
        private bool _isMaintenance;

        public LobbyApi(
           ApiRequestManager apiRequestManager,
           IDeviceInfo deviceInfo,
           GameSession gameSession,
           IThreadEnvironment gameThreadEnvironment,
           IIdService idService,
           AppSettings appSettings)
          : base(apiRequestManager, deviceInfo)
        {
            _gameSession = gameSession;
            _gameThreadEnvironment = gameThreadEnvironment;
            _idService = idService;
            _appSettings = appSettings;
        }

        /// <summary>
        /// The requested features are cast to their integer values and sent as one comma-separated
        /// string; for features whose values are 3 and 7, wanted_features is "3,7". The same
        /// application version fills both version and client_version.
        /// </summary>
        public async Task<Model.FeatureDto[]> GetFeatures(IEnumerable<GameFeature> features)
        {
            // The third argument, true here, is passed where MakeContestRequest passes its
            // withSilentReconnect flag to the same base call. The lambda reads the session when
            // the base helper runs it, not when this method starts.
            var response = await MakeRequest<Model.FeatureDto[]>(LobbyRawApi.GetFeaturesRpc, () => new GetFeaturesRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                user_sn_id = _gameSession.Session.UserSnId,
                version = _deviceInfo.ApplicationVersion,
                client_version = _deviceInfo.ApplicationVersion,
                client_type_id = (int)_gameSession.Session.ClientType,
                wanted_features = string.Join(",", features.Cast<int>())
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// The server answers with a dictionary keyed by string; only its values are returned, so
        /// the keys are dropped.
        /// </summary>
        public async Task<GameInfoDto[]> GetGamesInfo(bool roomEnabled)
        {
            var games = await MakeRequest<Dictionary<string, GameInfoDto>>(CommonRpc, () => new GetGamesInfoRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, true).ConfigureAwait(false);

            // When rooms are disabled, every game's room value is forced to 0 before the array is
            // built, so callers never see room data from the server.
            if (!roomEnabled)
                ResetRoomParameter(games);
            return games.Values.ToArray();
        }

        public async Task<Dictionary<string, GameJackpotDto[]>> GetProgressiveJackpots()
        {
            // The user id, session id and social network id are each sent twice, once under a
            // snake_case name and once under a camelCase name, with equal values.
            var response = await MakeRequest<Dictionary<string, GameJackpotDto[]>>(ProgressiveJackpotsGetRpc, () => new GetProgressiveJackpotsRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true).ConfigureAwait(false);

            return response;
        }

        public async Task<GameJackpots> GetGameProgressiveJackpot(int gameId)
        {
            // Same duplicated id fields as the all-games jackpot call, plus the single game id
            // being asked about.
            GameJackpots response = await MakeRequest<GameJackpots>(GameProgressiveJackpotGetRpc, () => new GetGameProgressiveJackpotRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId,
                gameId = gameId
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Changes the GameInfoDto objects in place, so the same instances later copied into the
        /// result array already carry room 0.
        /// </summary>
        private void ResetRoomParameter(Dictionary<string, GameInfoDto> games)
        {
            foreach (var version in games)
                version.Value.room = 0;
        }

        /// <summary>
        /// Delegates to the base overload that takes a session, using the current game session.
        /// </summary>
        public Task<GetUserInfoResponse> GetUserInfo()
        {
            return GetUserInfo(_gameSession.Session);
        }

        /// <summary>
        /// Throwing variant; GetUserTierInfoSafe sends the same request but returns a
        /// UniformResponse.
        /// </summary>
        public async Task<GetUserTierInfoResponse> GetUserTierInfo()
        {
            GetUserTierInfoResponse response = await MakeRequest<GetUserTierInfoResponse>(GetUserTierInfoRpc, () => new GetUserTierInfoRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Can return standard errors and some special ones:
        ///  -999 - Lucy not supported
        /// -10000 - User not registered
        /// </summary>
        public async Task<BRITEVEX.Shared.API.Infra.UniformResponse<GetUserTierInfoResponse>> GetUserTierInfoSafe()
        {
            // Unlike MakeRequest, MakeRequestSafe is handed an array of error codes along with the
            // request and returns a UniformResponse wrapper.
            UniformResponse<GetUserTierInfoResponse> response = await MakeRequestSafe<GetUserTierInfoResponse>(GetUserTierInfoRpc, () => new GetUserTierInfoRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true,
                new long[] { -999, -10000, -500 })
                    .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Fetches the full list of tiers, as opposed to the current user's tier from
        /// GetUserTierInfo.
        /// </summary>
        public async Task<List<TierInfo>> GetTiersInfo()
        {
            List<TierInfo> response = await MakeRequest<List<TierInfo>>(GetTiersInfoRpc, () => new GetTiersInfoRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true).ConfigureAwait(false);

            return response;
        }

        public async Task<UniformResponse<List<TierInfo>>> GetTiersInfoSafe()
        {
            // Same request as GetTiersInfo; the safe helper is handed the codes -999 and -10000
            // and returns a wrapper.
            UniformResponse<List<TierInfo>> response = await MakeRequestSafe<List<TierInfo>>(GetTiersInfoRpc, () => new GetTiersInfoRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true, 
                new long[] { -999, -10000 })
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Sends profile fields through the shared CommonRpc route. The page-liked flag becomes 1
        /// or 0, and email_usage_authorized is 0 when the email is null, empty or whitespace,
        /// otherwise 1; for example "a@b" gives 1 and "  " gives 0.
        /// </summary>
        public async Task UpdateUserInfo(string first, string last, string city, string country, int friendsCount, bool isPageLiked, string email, int gender)
        {
            await MakeRequest<object>(CommonRpc, () => new UpdateUserInfoRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                firstname = first,
                lastname = last,
                city = city,
                country = country,
                gender = gender,
                app_friends_count = friendsCount,
                like = isPageLiked ? 1 : 0,
                email = email,
                email_usage_authorized = string.IsNullOrWhiteSpace(email) ? 0 : 1
            }, true).ConfigureAwait(false);
        }

        /// <summary>
        /// The request object is created and filled once, outside the factory; the factory then
        /// only updates its session fields.
        /// </summary>
        public async Task UpdateMobileUserInfo(string supplierId, string vendorId)
        {
            var dto = new UpdateMobileUserInfoRequest
            {
                supplier_id = supplierId,
                vendor_id = vendorId,
                guid = _appSettings.Guid.Value
            };

            // Runs before the request goes out, so the identification fields are already on the
            // object when it is sent. This await has no ConfigureAwait(false), unlike the later
            // one.
            await _idService.FillIdentificationAsync(dto);

            // Each time the base helper runs this factory, it writes the current user id and
            // session id onto the same dto and returns that one instance.
            await MakeRequest<object>(CommonRpc, () =>
            {
                dto.user_id = _gameSession.Session.UserId;
                dto.session_id = _gameSession.Session.SessionId;
                return dto;
            }, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Friend ids are joined with commas into a single field; for ids "a" and "b" the request
        /// carries "a,b".
        /// </summary>
        public async Task<IReadOnlyList<UserHighscore>> GetHighscores(IEnumerable<string> ids)
        {
            var response = await MakeRequest<Dictionary<string, UserHighscore>>(CommonRpc, () => new GetHighscoresRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                friend_ids = String.Join(",", ids)
            }, true).ConfigureAwait(false);

            // Only the dictionary values are kept, copied into a new list, so the friend id keys
            // are lost.
            return new List<UserHighscore>(response.Values);
        }

        public async Task<IReadOnlyList<string>> GetTodayReceivers()
        {
            // The request sends user_id and userSnId but only a camelCase sessionId. Unlike most
            // calls here, this await has no ConfigureAwait(false).
            string response = await MakeRequest<string>(GetTodayReceiversRpc, () => new GetTodayReceiversRequest
            {
                user_id = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                version = _deviceInfo.ApplicationVersion,
                client_type_id = _gameSession.Session.ClientType,
                userSnId = _gameSession.Session.UserSnId
            }, true);

            // The server returns a comma-separated string. A null or empty answer gives an empty
            // array, and "a,b" gives two ids. A trailing comma would give a trailing empty entry,
            // since Split keeps empty parts.
            return string.IsNullOrEmpty(response) ? new string[0] : response.Split(',');
        }

        public async Task<UserMessage[]> GetUserMessages()
        {
            // The answer is a loosely typed dictionary that may mix message entries with other
            // keys.
            var response = await MakeRequest<Dictionary<string, object>>(CommonRpc, () => new GetUserMessagesRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, true).ConfigureAwait(false);

            var tempId = 0;
            // Only entries whose key parses as an integer are treated as messages. Each such value
            // is turned back into text with ToString and deserialized as a UserMessage; an entry
            // keyed "12" is kept, one keyed "count" is skipped.
            return response.Where(kv => int.TryParse(kv.Key, out tempId))
                .Select(kv => (UserMessage)ApiRequestManager.Deserialize(typeof(UserMessage), kv.Value.ToString()))
                .ToArray();
        }

        /// <summary>
        /// Tells the server the id of the newest message the user has seen, through CommonRpc.
        /// </summary>
        public async Task UpdateLastSeenMessage(long messageId)
        {
            await MakeRequest<object>(CommonRpc, () => new UpdateLastSeenMessageRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                last_message_id = messageId
            }, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards a client-side event name to the server; the string is sent as given.
        /// </summary>
        public async Task NotifyServerAboutClientEvent(string eventType)
        {
            await MakeRequest<object>(NotifyClientRpc, () => new NotifyAboutClientEventRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                event_type = eventType
            }, true).ConfigureAwait(false);
        }

        /// <summary>
        /// The stored value comes back as a string and is converted with Int32.Parse. A null result
        /// throws ArgumentNullException, and non-numeric text throws FormatException, so "42"
        /// becomes 42 but "" throws.
        /// </summary>
        public async Task<Int32> DataSaverGet(String saverType)
        {
            var result = await MakeRequest<String>(DataSaverGetRpc, () => new DataSaverRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId,
                saverType = saverType
            }, true).ConfigureAwait(false);
            return Int32.Parse(result);
        }

        /// <summary>
        /// Sends only the duplicated id fields and returns the server's string unchanged.
        /// </summary>
        public async Task<String> AmazonPushTextGet()
        {
            var result = await MakeRequest<String>(AmazonPushTextGetRpc, () => new AmazonPushTextRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Writes an integer under the given saver type; DataSaverGet with the same type reads it
        /// back.
        /// </summary>
        public async Task DataSaverPost(String saverType, Int32 value)
        {
            await MakeRequest<Object>(DataSaverPostRpc, () => new DataSaverRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId,
                saverType = saverType,
                data = value
            }, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the feedback flag with the duplicated user and session ids, and passes false, not
        /// true, to the base helper.
        /// </summary>
        public async Task<CollectRateUsRewardResponse> CollectRateUsRewardBonus(bool isNegativeFeedback)
        {
            var response = await MakeRequest<CollectRateUsRewardResponse>(CollectRateUsRewardRpc, () => new CollectRateUsRewardRequest
            {
                userId = _gameSession.Session.UserId,
                user_id = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                session_id = _gameSession.Session.SessionId,
                isNegativeFeedback = isNegativeFeedback
            }, false).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Fills in the current session and forwards every argument to the base overload.
        /// </summary>
        public Task<GetPaymentPageResponse<T>> GetPaymentPage<T>(PaymentPageType paymentPageType,
                                                                 ScreenResolutionType screenResolutionType,
                                                                 IList<KeyValuePair<string, string>> additionalParams,
                                                                 bool withSilentReconnect = true)
        {
            return GetPaymentPage<T>(_gameSession.Session, paymentPageType, screenResolutionType, additionalParams, withSilentReconnect);
        }

        /// <summary>
        /// Builds a string dictionary with a fixed apiVersion of "2.0", the session ids, both ids
        /// as decimal text and the source type as its integer value. It uses the safe helper with
        /// its own list of error codes, and passes false as the third argument.
        /// </summary>
        public async Task<UniformResponse<TransactionStatusResponse>> CreateTransaction(int paymentPageId, int paymentOptionId, TransactionSourceType transactionSourceType,
                                                                                          IList<KeyValuePair<string, string>> additionalParams)
        {
            var response = await MakeRequestSafe<TransactionStatusResponse>(CreateTransactionRpc, () =>
            {
                var dict = new Dictionary<string, string>
                        {
                            {"apiVersion", "2.0"},
                            {"userId", _gameSession.Session.UserId},
                            {"sessionId", _gameSession.Session.SessionId},
                            {"paymentPageId", paymentPageId.ToString()},
                            {"paymentOptionId", paymentOptionId.ToString()},
						    {"transactionSourceTypeId", ((int) transactionSourceType).ToString()},
                        };

                foreach (var additionalParam in additionalParams)
                {
                    // Assigning through the indexer lets caller parameters replace the fixed
                    // entries. An additional "apiVersion" of "3.0" would replace "2.0", and Add
                    // would have thrown on such a duplicate key instead.
                    dict[additionalParam.Key] = additionalParam.Value;
                }

                return dict;
            }, false, new long[] { -1, -6, -14, -16, -706, -201 }).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Returns the raw ApiResponse rather than unwrapping the data, so callers read the status
        /// themselves. The transaction id is sent as transactionTicket.
        /// </summary>
        public async Task<ApiResponse<TransactionStatusResponse>> GetTransactionStatus(string transactionId)
        {
            var response = await MakeRawRequest<TransactionStatusResponse>(GetTransactionStatusRpc, () => new BRITEVEX.Shared.Payments.Model.GetTransactionStatusRequest
            {
                userId = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                transactionTicket = transactionId
            }, true, false).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// The timeout is attached to a copy of the route via WithTimeout for this call only. The
        /// same MakeRawRequest flags as GetTransactionStatus are used.
        /// </summary>
        public async Task<ApiResponse<TransactionStatusResponse>> UpdateTransaction(String transactionId, IDictionary<string, string> storeSpecificParams, bool recoveryFlow, TimeSpan timeout)
        {
            var response = await MakeRawRequest<TransactionStatusResponse>(UpdateTransactionRpc.WithTimeout(timeout), () =>
            {
                // The apiVersion is "2.1" only when the server platform type is AndroidAmazon, and
                // "2.0" for every other platform.
                var dict = new Dictionary<string, string>
                {
                    {"apiVersion", _deviceInfo.ServerPlatformType == ServerPlatformType.AndroidAmazon ? "2.1" : "2.0"},
                    {"userId", _gameSession.Session.UserId},
                    {"sessionId", _gameSession.Session.SessionId},
                    {"recovery", recoveryFlow.ToString().ToLowerInvariant()},
					{"paymentMethodId", ((int) GetPaymentMethod(_gameSession.Session.ClientType)).ToString() },
                };

                // The ticket is added only when an id is given, so a null or empty id sends the
                // update without any transactionTicket.
                if (!String.IsNullOrEmpty(transactionId))
                {
                    dict["transactionTicket"] = transactionId;
                }

                // Store-specific entries are applied last and replace any fixed entry with the
                // same key, including apiVersion or recovery.
                foreach (var additionalParam in storeSpecificParams)
                {
                    dict[additionalParam.Key] = additionalParam.Value;
                }

                return dict;
            }, true, false).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Cancellation reuses the update route, without a timeout, and sends the Canceled status
        /// reason as its byte value. The dictionary holds no transactionTicket entry.
        /// </summary>
        public async Task<ApiResponse<TransactionStatusResponse>> CancelTransaction(String transactionId)
        {
            var response = await MakeRawRequest<TransactionStatusResponse>(UpdateTransactionRpc, () => new Dictionary<string, string>
            {
                {"apiVersion", "2.0"},
                {"userId", _gameSession.Session.UserId},
                {"sessionId", _gameSession.Session.SessionId},
                {"paymentMethodId", ((int) GetPaymentMethod(_gameSession.Session.ClientType)).ToString() },
                {"statusReasonId", ((byte) Status.Canceled).ToString()}
            }, true, false).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Each client type maps to the same payment method as its Standalone variant, for example
        /// iPad and iPadStandalone both give AppleIPad. Any other client type throws
        /// ArgumentOutOfRangeException named after the parameter.
        /// </summary>
        private static PaymentMethod GetPaymentMethod(ClientType clientType)
        {
            switch (clientType)
            {
                case ClientType.iPhone:
                case ClientType.iPhoneStandalone:
                    return PaymentMethod.Apple;
                case ClientType.iPad:
                case ClientType.iPadStandalone:
                    return PaymentMethod.AppleIPad;
                case ClientType.AndroidGoogle:
                case ClientType.AndroidGoogleStandalone:
                    return PaymentMethod.Android;
                case ClientType.AndroidAmazon:
                case ClientType.AndroidAmazonStandalone:
                    return PaymentMethod.AmazonAppStore;
                case ClientType.Windows10:
                case ClientType.Windows10Standalone:
                    return PaymentMethod.MicrosoftAppStore;
                default:
                    throw new ArgumentOutOfRangeException("clientType");
            }
        }

        /// <summary>
        /// Uses the shared VsServerGiftRpc route with coupon_type 0. This await has no
        /// ConfigureAwait(false), and false is passed to the base helper.
        /// </summary>
        public async Task<LucyGiftCollectResponse> CollectLucyGift()
        {
            var response = await MakeRequest<LucyGiftCollectResponse>(VsServerGiftRpc, () => new CollectAdditionalGiftRequest
            {
                coupon_type = 0,
                session_id = _gameSession.Session.SessionId,
                user_id = _gameSession.Session.UserId
            }, false);
            return response;
        }

        public async Task<RewardGiftCollectResponse> CollectRewardGift()
        {
            // Also uses VsServerGiftRpc, with the server platform type sent as its integer value
            // plus the app version.
            var response = await MakeRequest<RewardGiftCollectResponse>(VsServerGiftRpc, () =>
            {
                return new CollectRewardGiftRequest
                {
                    platform = (int)_deviceInfo.ServerPlatformType,
                    app_version = _deviceInfo.ApplicationVersion,
                    session_id = _gameSession.Session.SessionId,
                    user_id = _gameSession.Session.UserId
                };
            }, false);
            return response;
        }

        /// <summary>
        /// The request sends the coupon id with the current session's ids and social network id; no
        /// other profile data goes into it.
        /// </summary>
        public async Task<RejectGiftResponse> RejectGift(SocialNetworkUserInfo socialNetworkProfile, string couponId)
        {
            var response = await MakeRequest<RejectGiftResponse>(RejectGiftRpc, () => new RejectGiftRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                couponId = couponId
            }, false).ConfigureAwait(false);

            return response;
        }

        public async Task<CouponData<IReadOnlyList<Coupon>>> GetGifts()
        {
            // The safe result is cast to CouponsUniformResponse<Coupon[]> to reach CollectData. If
            // the helper returns any other runtime type, the cast throws InvalidCastException.
            var response = (CouponsUniformResponse<Coupon[]>)await MakeRequestSafe<Coupon[]>(GetGiftsRpc, () => new GetAllGiftsRequest
            {
                allCoupons = true,
                user_id = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                session_id = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId
            },
                true, ApiRequestManager.IgnorableErrorCodes).ConfigureAwait(false);

            // Packs the coupons together with the collect data the server sent alongside them.
            return new CouponData<IReadOnlyList<Coupon>>(response.Data, response.CollectData);
        }

        /// <summary>
        /// Sends the sender's first and last name from the given profile. The receiver ids are
        /// joined into one comma-separated list, so ids "1" and "2" go as "1,2".
        /// </summary>
        public async Task<CouponLight> SendGift(CouponType giftType, SocialNetworkUserInfo userProfile, IEnumerable<string> recieversId)
        {
            var response = await MakeRequest<CouponLight>(SendGiftRpc, () => new CreateAndSendGiftRequest
            {
                couponTypeId = giftType,

                client_type_id = _gameSession.Session.ClientType,
                user_id = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                session_id = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                userFirstName = userProfile.FirstName,
                userLastName = userProfile.LastName,
                version = _deviceInfo.ApplicationVersion,
                recieversCSL = string.Join(",", recieversId),
            }, false).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Returns only the data of the safe response. CollectCoupon and CollectCouponsAsync treat
        /// a null result as a coupon that was not collected.
        /// </summary>
        public async Task<CollectedCouponInfo> CollectGift(string couponToken)
        {
            var response = await MakeRequestSafe<CollectedCouponInfo>(CollectGiftRpc, () => new CollectGiftRequest
            {
                userId = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                token = couponToken
            }, true, ApiRequestManager.IgnorableErrorCodes).ConfigureAwait(false);

            return response.Data;
        }

        /// <summary>
        /// Exposes this same object through its IGiftApi interface.
        /// </summary>
        public IGiftApi Gifts => this;

        /// <summary>
        /// Collect takes the coupon from the coupon server, Use gains it on the game server. A coupon
        /// already taken or a coupon server under maintenance answers a failed status instead of
        /// throwing.
        /// </summary>
        public async Task<CollectCouponResponse> CollectCoupon(Coupon coupon, CollectCouponType collectType)
        {
            // Either path can throw; only the two coupon error kinds are caught, and every other
            // exception reaches the caller.
            try
            {
                // The Use path gains the gift through GainGift and skips CollectGift entirely,
                // reporting Used with the gain.
                if (collectType == CollectCouponType.Use)
                {
                    var gain = await GainGift(coupon.couponToken).ConfigureAwait(false);
                    return new CollectCouponResponse { Status = true, Result = new CollectCouponResult { Type = CollectCouponResultType.Used, Gain = gain } };
                }

                var collected = await CollectGift(coupon.couponToken).ConfigureAwait(false);
                // A null collect result is reported as Status false with AlreadyCollected, not as
                // an error.
                return new CollectCouponResponse
                {
                    Status = collected != null,
                    Result = new CollectCouponResult { Type = collected != null ? CollectCouponResultType.Collected : CollectCouponResultType.AlreadyCollected, Coupon = collected }
                };
            }
            catch (ApiResponseException e) when (ServerErrorRegistry.IsCouponAlreadyCollectedError(e.ErrorCode) || ServerErrorRegistry.IsCouponServerUnderMaintenance(e.ErrorCode))
            {
                // Maintenance is checked first, so an error code that both registry checks accept
                // is reported as CouponMaintenance.
                var type = ServerErrorRegistry.IsCouponServerUnderMaintenance(e.ErrorCode) ? CollectCouponResultType.CouponMaintenance : CollectCouponResultType.AlreadyCollected;
                return new CollectCouponResponse { Status = false, Result = new CollectCouponResult { Type = type } };
            }
        }

        /// <summary>
        /// Lists all gifts first, then collects, one at a time in list order, every coupon from the
        /// given sender whose state is still New.
        /// </summary>
        public async Task<CollectedCouponInfo> CollectCouponsAsync(string senderSnId)
        {
            var coupons = await GetGifts().ConfigureAwait(false);
            CollectedCouponInfo total = null;
            // A null coupon list is treated as empty, so the method then returns null without
            // collecting anything.
            foreach (var coupon in (coupons.Data ?? new Coupon[0]).Where(c => c.senderSnId == senderSnId && c.couponState == Coupon.CouponState.New))
            {
                var collected = await CollectGift(coupon.couponToken).ConfigureAwait(false);
                // Coupons that return no data are skipped and add nothing to the total.
                if (collected == null)
                {
                    continue;
                }
                if (total != null)
                {
                    // The running quantity is folded into the newest collected object. For
                    // quantities 2, 5 and 3 the third coupon's object is returned with quantity
                    // 10, and the earlier objects keep their own values.
                    collected.quantity += total.quantity;
                }
                total = collected;
            }
            // Null when nothing matched or no collect returned data.
            return total;
        }

        /// <summary>
        /// The player's profile as the game server keeps it for the user id.
        /// </summary>
        public async Task<Profile> Get(string userId)
        {
            // Builds a standalone session for the requested user while reusing the current session
            // id and client type, so another user's info is read with this client's session.
            var session = ServerSession.CreateStandalone(userId, _gameSession.Session.SessionId, _gameSession.Session.ClientType);
            var response = await GetUserInfo(session).ConfigureAwait(false);

            // Only the coupon multiplier is copied into the profile; every other field of the user
            // info response is discarded.
            return new Profile { CouponMultiplier = response.coupon_multiplier };
        }

        /// <summary>
        /// Returns the data of the safe response, which callers must be ready to see as null, as
        /// CollectGift's callers do.
        /// </summary>
        public async Task<CouponUserStats> GetUserStats()
        {
            var response = await MakeRequestSafe<CouponUserStats>(UserStatsRpc, () => new UserStatsRequest
            {
                userId = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId
            }, true, ApiRequestManager.IgnorableErrorCodes).ConfigureAwait(false);

            return response.Data;
        }

        public async Task<CollectAllGiftsResponse> CollectAllGifts()
        {
            // Sends the ids in both naming styles and returns only the data of the safe response.
            var response = await MakeRequestSafe<CollectAllGiftsResponse>(CollectAllGiftsRpc, () => new CollectAllGiftsRequest
            {
                sessionId = _gameSession.Session.SessionId,
                session_id = _gameSession.Session.SessionId,
                userId = _gameSession.Session.UserId,
                user_id = _gameSession.Session.UserId
            }, true, ApiRequestManager.IgnorableErrorCodes).ConfigureAwait(false);

            return response.Data;
        }

        /// <summary>
        /// Exchanges the coupon token for its gain on the game server through VsServerGiftRpc.
        /// CollectCoupon calls this for the Use path.
        /// </summary>
        public async Task<GainResponse> GainGift(string couponToken)
        {
            var response = await MakeRequest<GainResponse>(VsServerGiftRpc, () => new GainGiftRequest
            {
                p_coupon_token = couponToken,
                client_type_id = _gameSession.Session.ClientType,
                user_id = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                session_id = _gameSession.Session.SessionId,
                version = _deviceInfo.ApplicationVersion,
            }, false).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// Same VsServerGiftRpc route with only the user and session ids.
        /// </summary>
        public async Task<GainAllCoinsResponse> GainAllCoins()
        {
            var response = await MakeRequest<GainAllCoinsResponse>(VsServerGiftRpc, () => new GainAllCoinsRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, false).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// Also VsServerGiftRpc; the sharing event is sent as its integer value in p_event_type_id.
        /// </summary>
        public async Task<CreateShareGiftResponse> CreateSharingVsGift(SharingEvent sharingId)
        {
            var response = await MakeRequest<CreateShareGiftResponse>(VsServerGiftRpc, () => new CreateShareGiftRequest
            {
                p_event_type_id = (int)sharingId,
                client_type_id = _gameSession.Session.ClientType,
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                version = _deviceInfo.ApplicationVersion,
            }, false).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// Unlike SendGift, this goes to CreateGiftRpc with isSharing set and sends no receiver
        /// list.
        /// </summary>
        public async Task<CouponLight> CreateSharingCoupon(CouponType giftType, SocialNetworkUserInfo userProfile)
        {
            var response = await MakeRequest<CouponLight>(CreateGiftRpc, () => new CreateGiftRequest
            {
                couponTypeId = giftType,
                client_type_id = _gameSession.Session.ClientType,
                user_id = _gameSession.Session.UserId,
                sessionId = _gameSession.Session.SessionId,
                session_id = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                userFirstName = userProfile.FirstName,
                userLastName = userProfile.LastName,
                version = _deviceInfo.ApplicationVersion,
                isSharing = true
            }, false).ConfigureAwait(false);

            return response;
        }

        public async Task<IReadOnlyCollection<PromotionInfo>> GetAllActivePromotions()
        {
            // The Promotions response is returned as the collection type directly, which compiles
            // only because Promotions converts to IReadOnlyCollection<PromotionInfo>.
            var response = await MakeRequest<Promotions>(PromotionsRpc, () => new PromotionsRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Reflects the last state that contest requests reported. It starts false and changes only
        /// on the game thread through SwitchMaintenance.
        /// </summary>
        public bool IsMaintenance
        {
            get { return _isMaintenance; }
        }

        public async Task<UniformResponse<GetInitialDataResponse>> GetPersonalOffersInitialData()
        {
            // Platform and device are always sent as their Default values, and the client type
            // comes from the session.
            var response = await MakeRequestSafe<GetInitialDataResponse>(GetPersonalOffersInitialDataRpc, () =>
            {
                return new GetInitialDataRequest
                {
                    user_id = _gameSession.Session.UserId,
                    session_id = _gameSession.Session.SessionId,
                    platform_type_id = (int)PlatformType.Default,
                    device_id = (int)DeviceId.Default,
                    client_type_id = _gameSession.Session.ClientType
                };
            }, true).ConfigureAwait(false);

            return response;
        }

        public async Task<UniformResponse<GameOfferResponse>> CheckActiveOffer()
        {
            // When the login mode is SocialNetwork, the user id is sent as user_sn_id; otherwise
            // the session's social network id is.
            var response = await MakeRequestSafe<GameOfferResponse>(CheckActiveOfferRpc, () => new CheckActiveOfferRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                client_type_id = _gameSession.Session.ClientType,
                platform_type_id = (int)PlatformType.Default,
                device_id = (int)DeviceId.Default,
                udid = _deviceInfo.DeviceUniqueIdentifier,
                user_sn_id = _gameSession.LoginMode == LoginMode.SocialNetwork ? _gameSession.Session.UserId : _gameSession.Session.UserSnId
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Offer ids are joined with commas, so 5 and 9 go as "5,9". The social network type is
        /// Facebook under SocialNetwork login and Unknown otherwise, and the game type is fixed to
        /// VegasSlots.
        /// </summary>
        public async Task<UniformResponse<GameOfferResponse>> HandleTriggeredEvent(TriggerType triggerType, IEnumerable<long> offerIds)
        {
            var response = await MakeRequestSafe<GameOfferResponse>(HandleTriggeredEventRpc, () => new HandleTriggeredEventRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                trigger_type = triggerType,
                sn_type = _gameSession.LoginMode == LoginMode.SocialNetwork ? CredentialType.Facebook : CredentialType.Unknown,
                game_type = (int)GameTypes.VegasSlots,
                offer_ids = String.Join(",", offerIds),
                client_type_id = _gameSession.Session.ClientType,
                platform_type_id = (int)PlatformType.Default,
                deviceId = (int)DeviceId.Default,
                udid = _deviceInfo.DeviceUniqueIdentifier,
                user_sn_id = _gameSession.LoginMode == LoginMode.SocialNetwork ? _gameSession.Session.UserId : _gameSession.Session.UserSnId,
            }, true).ConfigureAwait(false);

            return response;
        }

        public async Task<UniformResponse<PurchaseOfferResponse>> PurchaseOffer(long offerId, string mobileProductName)
        {
            // Sent with false as the third argument, like the other purchase-style calls here.
            var response = await MakeRequestSafe<PurchaseOfferResponse>(PurchaseOfferRpc, () => new PurchaseOfferRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                purchase_type = (int)PurchaseType.FireApi,
                transaction_token = string.Format("{0}_{1}",
                _gameSession.LoginMode == LoginMode.SocialNetwork ? _gameSession.Session.UserId : _gameSession.Session.UserSnId,
                DateTime.Now.ToString("yyMMddHHmmssf")),
                receipt_data = null, // receipt is unknown here
                product_id = mobileProductName,
                transaction_source_type_id = TransactionSourceType.PersonalizedOffer,
                in_app_message_id = (int)InAppMessages.Default,
                platform_type_id = (int)PlatformType.Default,
                udid = _deviceInfo.DeviceUniqueIdentifier,
                offer_id = offerId,
                device_id = (int)DeviceId.Default,
                tz = 0,
                os = null, // client send 0
                device = null, // client send 0
                ver = null, // client send 0
                carrier = null, // client send 0
                client_type_id = _gameSession.Session.ClientType,
                user_sn_id = _gameSession.LoginMode == LoginMode.SocialNetwork ? _gameSession.Session.UserId : _gameSession.Session.UserSnId,
                guid = null
            }, false).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Reads the piggy bank state with only the user and session ids.
        /// </summary>
        public async Task<GetPiggyBankResponse> GetPiggyBank()
        {
            var response = await MakeRequest<GetPiggyBankResponse>(GetPiggyBankRpc, () => new PiggyBankRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, true).ConfigureAwait(false);
            return response;
        }

        public async Task<GetPiggyBankPaymentTokenResponse> GetPiggyBankPaymentToken()
        {
            // Unlike the other two piggy bank calls, false is passed as the third argument.
            var response = await MakeRequest<GetPiggyBankPaymentTokenResponse>(GetPiggyBankPaymentTokenRpc, () => new PiggyBankRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, false).ConfigureAwait(false);

            return response;
        }

        public async Task<MarkPiggyBankPopupShownResponse> MarkPiggyBankPopupShown()
        {
            // Uses the route marked with WithExpectNullData.
            var response = await MakeRequest<MarkPiggyBankPopupShownResponse>(MarkPiggyBankPopupShownRpc, () => new PiggyBankRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Starts with a no-op handler, so raising it with no subscribers does not throw
        /// NullReferenceException.
        /// </summary>
        public event Action<bool> ServerMaintenanceChanged = (a) => { };


        public async Task<Tuple<Model.Contest.ContestResult[], DateTime>> GetContestsList()
        {
            // Goes through MakeContestRequest, so a success clears the maintenance flag and error
            // code 2 sets it. Closed contests are excluded, and the user level comes from the
            // session's user info.
            var response = await MakeContestRequest<List<ContestResult>>(LobbyRawApi.GetContestListDtoRpc, () => new GetContestsListRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                userLevel = _gameSession.UserInfo.level,
                includeClosed = false,
                gameTypeIds = (int)GameTypes.VegasSlots
            }, true).ConfigureAwait(false);

            // Pairs the contests with the local time at which the response was handled.
            return Tuple.Create(response.ToArray(), DateTime.Now);
        }

        public async Task<ContestCountdownResponse> GetNextContestCountdown(int gameSubTypeId)
        {
            // Asks for the countdown of the given VegasSlots sub type through the
            // maintenance-tracking helper.
            var response = await MakeContestRequest<ContestCountdownResponse>(LobbyRawApi.GetNextContestCountdownRpc, () => new GetNextContestCountdownRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                gameTypeId = (int)GameTypes.VegasSlots,
                gameSubTypeId = gameSubTypeId
            }, true).ConfigureAwait(false);

            return response;
        }

        public async Task<ContestInfoResponse> GetContestsInfo(long contestId, int gameSubTypeId, int nextUsersLimit, int highScoresLimit, bool withPrizes, bool withHighscores)
        {
            // The session object is taken once at entry and used by the factory. The user level,
            // by contrast, is read from the game session when the factory runs.
            var session = _gameSession.Session;


            var response = await MakeContestRequest<ContestInfoResponse>(LobbyRawApi.GetContestInfoDtoRpc, () => new GetContestsInfoRequest
            {
                contestInstanceId = contestId,
                includeTargetScores = withHighscores,
                includePrizesDistribution = withPrizes,
                user_id = session.UserId,
                user_sn_id = session.UserSnId,
                userId = session.UserId,
                session_id = session.SessionId,
                showOtherContests = true,
                showContestInfo = true,
                gameTypeId = (int)GameTypes.VegasSlots,
                highScoresLimit = 3,
                nextUsersLimit = nextUsersLimit,
                userLevel = _gameSession.UserInfo.level,
                gameSubTypeId = gameSubTypeId
            }, true).ConfigureAwait(false);



            // The response does not carry the id the caller needs, so the requested contest id is
            // written onto it.
            response.Id = contestId;
            // When the server sends no entry for the current user, a placeholder named "Me" with
            // rank -1 and the session's social network id is filled in. Its image index is
            // SocialNetwork unless the login is anonymous, in which case it stays null.
            if (response.userInfoDto == null)
            {
                response.userInfoDto = new UserInfoDto
                {
                    firstName = "Me",
                    rank = -1,
                    saImageIndex = (_gameSession.LoginMode != LoginMode.Anonymous) ? (int?)ImageIndex.SocialNetwork : null,
                    userSnId = _gameSession.Session.UserSnId
                };
            }
            return response;
        }

        [Obsolete("Using DynamicConfig")]
        public async Task<GetTournamaniaSettingsResponse> GetTournamaniaSettings()
        {
            GetTournamaniaSettingsResponse response = await MakeRequest<GetTournamaniaSettingsResponse>(GetContestSettingsRpc, () => new GetTournamaniaSettingsRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, true).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Fetches the whole winnings history without maintenance tracking, since it uses
        /// MakeRequest directly.
        /// </summary>
        public async Task<ContestWinningsResponse> GetWinningsHistory()
        {
            var response = await MakeRequest<ContestWinningsResponse>(GetWinningsHistoryRpc, () => new GetWinningsHistoryRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId
            }, true).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// Sends the given time as historySinceTsInMillis.
        /// </summary>
        public async Task<ContestWinningResponse> GetWinningsHistorySince(long time)
        {
            var response = await MakeRequest<ContestWinningResponse>(GetWinningsHistorySinceRpc, () => new GetWinningsHistoryFromRequest
            {
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
                historySinceTsInMillis = time
            }, true).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// Wraps the base MakeRequest so contest calls also track server maintenance. Any
        /// successful answer clears the flag; an ApiResponseException with error code 2 sets it and
        /// is still rethrown. Other error codes and other exception types leave the flag unchanged.
        /// </summary>
        protected async Task<T> MakeContestRequest<T>(RpcAddress rpcAddress, Func<object> requestFunc, bool withSilentReconnect)
            where T : class
        {
            try
            {
                // No ConfigureAwait(false) here, unlike most awaits in this class.
                var result = await base.MakeRequest<T>(rpcAddress, requestFunc, withSilentReconnect);
                SwitchMaintenance(false);
                return result;
            }
            catch (ApiResponseException ex)
            {
                if (ex.ErrorCode == 2L)
                {
                    SwitchMaintenance(true);
                }
                throw;
            }
        }

        /// <summary>
        /// The first comparison avoids marshaling when nothing would change. The second one runs on
        /// the game thread, because several requests may queue changes before any runs. For
        /// example, if two failures each queue true, the first sets the flag and raises the event,
        /// and the second finds it already true and does nothing.
        /// </summary>
        private void SwitchMaintenance(bool flag)
        {
            if (_isMaintenance != flag)
            {
                _gameThreadEnvironment.MarshalAsync(() =>
                {
                    if (_isMaintenance != flag)
                    {
                        _isMaintenance = flag;
                        ServerMaintenanceChanged(_isMaintenance);
                    }
                });
            }
        }
    }
}
