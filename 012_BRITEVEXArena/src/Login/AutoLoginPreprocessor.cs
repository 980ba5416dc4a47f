/*
 * Re-authenticates before a request when the previous request is more than 30 minutes old, and
 * puts the new session id into the shared GameSession. Run stamps the current time on every call
 * and compares it with the stamp from the previous call. Facebook-mode sessions log in again with
 * the stored social profile id and token; every other mode uses the standalone login.
 */
using System;
using System.Threading.Tasks;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common.Model;
using XLog;

namespace BRITEVEX.Arena.Login
{
    public class AutoLoginPreprocessor : IRequestPreprocessor
    {
        private readonly GameSession _gameSession;
        private readonly AuthenticationApi _authenticationApi;
        /// <summary>
        /// Thirty minutes in ticks, 18,000,000,000, so it can be compared directly with
        /// DateTime.Ticks differences.
        /// </summary>
        readonly long _timeout = TimeSpan.FromMinutes(30).Ticks;
        private long _processTimestamp;

        private static readonly Logger Log = LogManager.Default.GetLogger("SessionLostExceptionHandler");
        private bool _shouldRun = false;
        public AutoLoginPreprocessor(GameSession gameSession, AuthenticationApi authenticationApi)
        {
            _gameSession = gameSession;
            _authenticationApi = authenticationApi;
        }

        public bool ShouldRun()
        {
            return true;
        }

        public async Task Run()
        {
            var lastProcessTimestamp = _processTimestamp;
            // The time is stamped before any relogin, so the first call after start-up (stamp
            // still 0) only records the time. For example, a request 31 minutes after the previous
            // one exceeds the timeout and triggers a relogin.
            _processTimestamp = DateTime.Now.Ticks;

            if (lastProcessTimestamp > 0)
            {
                if (DateTime.Now.Ticks - lastProcessTimestamp > _timeout)
                {
                    Log.Info("Making relogin due to timeout from last request expired.");
                    try
                    {
                    if (_gameSession.LoginMode == Communicator.Core.LoginMode.Facebook)
                    {
                        var loginResponse = await _authenticationApi.SocialLogin(
                            _gameSession.SocialNetworkProfile.Id, _gameSession.SocialNetworkProfile.AccessToken);
                        _gameSession.Session.SessionId = loginResponse.Data.session_id;
                    }
                    else
                    {
                        var loginResponse = await _authenticationApi.StandaloneLogin();
                        _gameSession.Session.SessionId = loginResponse.Data.session_id;
                    }
                    }
                    catch
                    {
                        // Restoring the old stamp keeps the gap over the timeout, so the next
                        // request tries the relogin again instead of treating the session as
                        // fresh.
                        _processTimestamp = lastProcessTimestamp;
                        throw;
                    }
                }
            }
        }

        public void SetShouldRun()
        {
        }
    }
}
