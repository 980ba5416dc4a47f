using System.Threading.Tasks;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.Common.Model;
using Core.Http;

namespace BRITEVEX.Shared.RegistrationReminders.API
{
    public class RegistrationReminderApi : ApiBase
    {
        protected static readonly RpcAddress CommonRpc = new RpcAddress(ServerCommunicator.Main, "Common");

        private readonly GameSession _gameSession;

        public RegistrationReminderApi(ApiRequestManager apiRequestManager, GameSession gameSession)
            : base(apiRequestManager)
        {
            _gameSession = gameSession;
        }

        public async Task UpdateReminderInfo()
        {
            RegistrationReminderUpdateRequest Factory() => new RegistrationReminderUpdateRequest
            {
                user_id = _gameSession.Session.UserId,
                session_id = _gameSession.Session.SessionId,
            };
            // The response body is ignored; the request only reports success or failure to its
            // caller.
            await MakeRequest<object>(CommonRpc, Factory, true).ConfigureAwait(false);
        }
    }
}
