/*
 * Sends the reminder-timestamp update for the current session to the server's Common endpoint.
 * UpdateReminderInfo builds the request through a factory, hands it to MakeRequest from ApiBase
 * and discards the reply.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.Common.Model;
using Core.Http;

namespace BRITEVEX.Shared.RegistrationReminders.API
{
    public class RegistrationReminderApi : ApiBase
    {
        protected static readonly RpcAddress CommonRpc = new RpcAddress(ServerCommunicator.Main, "Common", RequestPlacement.Autodetect);

        private readonly GameSession _gameSession;

        public RegistrationReminderApi(ApiRequestManager apiRequestManager, GameSession gameSession)
            : base(apiRequestManager)
        {
            _gameSession = gameSession;
        }

        public async Task UpdateReminderInfo()
        {
            // The factory reads the user and session ids when it is invoked, so they reflect the
            // session at send time rather than when this API object was built.
            RegistrationReminderUpdateRequest Factory() => new RegistrationReminderUpdateRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
            };
            // Any exception from MakeRequest propagates to the awaiting caller, which is
            // RegistrationReminderService.UpdateTimeStamp.
            await MakeRequest<object>(CommonRpc, Factory, true).ConfigureAwait(false);
        }
    }
}
