/*
 * Collects the RPC addresses for lobby calls and two request methods that use them. The addresses
 * are spread over four communicators: Main, Infrastructure, Coupon and CouponNew. GetUserInfo and
 * GetPaymentPage hand MakeRequest a factory lambda that builds the request body from the
 * ServerSession ids. GetUserInfo also reads version and platform from the IDeviceInfo passed to
 * the constructor. Most addresses go unused by the methods here; they are protected static, so
 * derived classes can send those calls through the same base.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Http;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Common;
using RpcAddress = BRITEVEX.Shared.API.Infra.RpcAddress;
using Communicators = BRITEVEX.Shared.API.Infra.Communicators;

namespace BRITEVEX.Shared.API
{
	/// <summary>
	/// Inherits MakeRequest from ApiBase, which both methods call with an address, a body factory
	/// and a boolean third argument.
	/// </summary>
	public class LobbyRawApi : ApiBase
	{
		/// <summary>
		/// Main communicator address with no placement argument, so it takes the RpcAddress
		/// constructor's default; GetUserInfo sends through it.
		/// </summary>
		protected static readonly RpcAddress CommonRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "Common");

		protected static readonly RpcAddress PaymentRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "Payment");

		/// <summary>
		/// The contest addresses all pass RequestPlacement.Query, unlike the loyalty and features
		/// addresses below, which rely on the default.
		/// </summary>
		protected static readonly RpcAddress GetContestListDtoRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "contests/get_contests_list.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetContestInfoDtoRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "contests/get_contest_info.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetWinningsHistoryRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "contests/get_winnings_history.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetWinningsHistorySinceRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "contests/get_winnings_history_light.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetContestSettingsRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "contests/get_contests_settings.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetNextContestCountdownRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "contests/get_next_contest_countdown.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetUserTierInfoRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "public/loyaltyclub/user_tier_info.do");

		protected static readonly RpcAddress GetTiersInfoRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "public/loyaltyclub/tiers_info.do");

		protected static readonly RpcAddress GetFeaturesRpc =
			new RpcAddress(Communicators.ServerCommunicator.Infrastructure, "usersegm/get_available_features.do");

		/// <summary>
		/// Coupon and CouponNew are separate communicators; the collect and user stats calls go to
		/// CouponNew, while the other gift calls use Coupon.
		/// </summary>
		protected static readonly RpcAddress GetTodayReceiversRpc =
			new RpcAddress(Communicators.ServerCommunicator.Coupon, "web/getTodayRecievers.do", RequestPlacement.Query);

		protected static readonly RpcAddress GetGiftsRpc =
			new RpcAddress(Communicators.ServerCommunicator.Coupon, "web/getValidateUserCoupons.do", RequestPlacement.Query);

		protected static readonly RpcAddress SendGiftRpc =
			new RpcAddress(Communicators.ServerCommunicator.Coupon, "web/createAndSendCoupon.do", RequestPlacement.Query);

		protected static readonly RpcAddress CollectGiftRpc =
			new RpcAddress(Communicators.ServerCommunicator.CouponNew, "coupons/collect", RequestPlacement.Query);

		protected static readonly RpcAddress CollectAllGiftsRpc =
			new RpcAddress(Communicators.ServerCommunicator.CouponNew, "coupons/collectAll", RequestPlacement.Query);

		protected static readonly RpcAddress UserStatsRpc =
			new RpcAddress(Communicators.ServerCommunicator.CouponNew, "coupons/userStats", RequestPlacement.Query);

		protected static readonly RpcAddress CreateGiftRpc =
			new RpcAddress(Communicators.ServerCommunicator.Coupon, "web/createCoupon.do", RequestPlacement.Query);

		protected static readonly RpcAddress RejectGiftRpc =
			new RpcAddress(Communicators.ServerCommunicator.Coupon, "web/rejectCoupon.do", RequestPlacement.Query);

		protected static readonly RpcAddress VsServerGiftRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "Gift2");

		/// <summary>
		/// From here down, the Main addresses use path-style routes and the default placement,
		/// unlike CommonRpc and PaymentRpc, which use bare names.
		/// </summary>
		protected static readonly RpcAddress NotifyClientRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "common/notifyClientEvent.do");

		protected static readonly RpcAddress DataSaverGetRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "common/dataSaverGet.do");

		protected static readonly RpcAddress AmazonPushTextGetRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "common/getAmazonPushText.do");

		protected static readonly RpcAddress DataSaverPostRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "common/dataSaverPost.do");

		protected static readonly RpcAddress ProgressiveJackpotsGetRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "vds/getProgressiveJackpots.do");

		protected static readonly RpcAddress GameProgressiveJackpotGetRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "vds/getGameProgressiveJackpots.do");

		protected static readonly RpcAddress CollectRateUsRewardRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "vds/collectRateUsReward.do");

		/// <summary>
		/// The only address that GetPaymentPage uses.
		/// </summary>
		protected static readonly RpcAddress GetPaymentPageRpc = new RpcAddress(
			Communicators.ServerCommunicator.Infrastructure, "public/paymentservice/page/getPaymentPage.do");

		/// <summary>
		/// Supplies app_version and platform to GetUserInfo and is not used by GetPaymentPage.
		/// </summary>
		protected readonly IDeviceInfo _deviceInfo;

		/// <summary>
		/// deviceInfo is stored without a null check, so a null only fails when GetUserInfo's body
		/// factory reads it.
		/// </summary>
		public LobbyRawApi(ApiRequestManager apiRequestManager, IDeviceInfo deviceInfo)
			: base(apiRequestManager)
		{
			_deviceInfo = deviceInfo;
		}

		/// <summary>
		/// Passes true as MakeRequest's third argument, the same slot that GetPaymentPage fills
		/// from withSilentReconnect.
		/// </summary>
		public async Task<GetUserInfoResponse> GetUserInfo(ServerSession serverSession)
		{
			// The body is built inside the lambda, so the session and device values are read each
			// time MakeRequest invokes the factory, not when GetUserInfo is entered.
			var response = await MakeRequest<GetUserInfoResponse>(CommonRpc, () => new GetUserInfoRequest
			{
				user_id = serverSession.UserId,
				session_id = serverSession.SessionId,
				app_version = _deviceInfo.ApplicationVersion,
				platform = (int) _deviceInfo.ServerPlatformType
			}, true).ConfigureAwait(false);

			return response;
		}
		/// <summary>
		///     Получение информации о страницы оплаты для конкретного пользователя.
		/// </summary>
		/// <param name="serverSession">Данные сессии.</param>
		/// <param name="screenResolutionType">Тип разрешения экрана.</param>
		/// <param name="additionalParams">
		///     Дополнительные параметры, которые не входят в список обязательных к заполнению
		///     параметров запроса.
		/// </param>
		/// <typeparam name="T">Тип настроек страницы оплаты(TPaymentPageSettings).</typeparam>
		/// <returns>Объект, содержащий байтовый контент с данными по странице оплаты и настройки(браузера и страницы)</returns>
		public async Task<GetPaymentPageResponse<T>> GetPaymentPage<T>(ServerSession serverSession, PaymentPageType paymentPageType, ScreenResolutionType screenResolutionType, IList<KeyValuePair<string, string>> additionalParams, bool withSilentReconnect = true)
		{
			// Fixed protocol version placed in every payment page body; callers cannot change it
			// except by overriding the key through additionalParams.
			const string apiVersion = "2.0";

			// Unlike the typed request classes, this body is a string-to-string dictionary built
			// fresh on each factory call.
			var response = await MakeRequest<GetPaymentPageResponse<T>>(GetPaymentPageRpc, () =>
			{
				// Enum arguments become decimal strings of their underlying values; for example, a
				// screenResolutionType with value 2 is sent as "2".
				var serviceMessageObj = new Dictionary<string, string>
				{
					{"apiVersion", apiVersion},
					{"userId", serverSession.UserId},
					{"sessionId", serverSession.SessionId},
					{"paymentPageType", ((int) paymentPageType).ToString()},
					{"screenResolutionId", ((int) screenResolutionType).ToString()}
				};
				// additionalParams must not be null, or the loop throws inside the factory. An
				// empty list adds nothing.
				foreach (var param in additionalParams)
				{
					// The indexer overwrites existing keys instead of throwing as Add would. An
					// extra "userId" therefore replaces the session's user id, and among repeated
					// extra keys the last one wins.
					serviceMessageObj[param.Key] = param.Value;
				}
				return serviceMessageObj;
			}, withSilentReconnect).ConfigureAwait(false);
			return response;
		}
	}
}
