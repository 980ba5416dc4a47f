/*
 * Keeps the game session's promotions current. WatchPromotions starts a repeating five-minute
 * GameTimer, and each tick fetches the active promotions and stores them with SetPromotions.
 * UpdatePromotions does the same on demand. A failed fetch becomes an empty repository, so the
 * session never receives null from here. Dispose stops the timer and makes UpdatePromotions return
 * null.
 */
using Core.Utils;
using Evtero;
using Evtero.Src.Utils;
using System;
using System.Threading.Tasks;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using XLog;

namespace BRITEVEX.Shared.API.Model.Lobby.Promotions
{
    public class PromotionsRequest : AuthenticatedRequestBase
    {
    }

    public class PromotionService : IDisposable
    {
        /// <summary>
        /// Milliseconds: 5 * 60 * 1000 = 300000, or five minutes, unlike BannerService's Period,
        /// which is in seconds.
        /// </summary>
        private const int Period = 5 * 60 * 1000;

        private readonly LobbyApi _lobbyApi;
        private readonly GameSession _gameSession;
        private GameTimer _watchTimer;
        private bool _isDisposed;

        public PromotionService(LobbyApi lobbyApi, GameSession gameSession)
        {
            this._lobbyApi = lobbyApi;
            this._gameSession = gameSession;
        }

        /// <summary>
        /// Must be called off the main thread, as the guard checks.
        /// </summary>
        public void WatchPromotions()
        {
            Guard.EnsureThread(Guard.ThreadType.NotMain);

            UpdateWatchTimer();
        }

        /// <summary>
        /// After Dispose this does nothing and gives null; otherwise it fetches now, outside the
        /// timer cycle, and gives the promotions it set once they are in the session.
        /// </summary>
        public async Task<PromotionsRepository> UpdatePromotions()
        {
            if (_isDisposed)
            {
                return null;
            }

            var result = await GetPoromotionsTask();
            _gameSession.SetPromotions(result);
            return result;
        }

        private void UpdateWatchTimer()
        {
            // Stopping the old timer first means repeated calls leave only one running timer.
            StopTimer();

            _watchTimer = new GameTimer(Period, GameTimer.TimerMode.Repeat);
            _watchTimer.Elapsed += WatchTimerOnElapsed;
        }

        /// <summary>
        /// This is async void, so the timer does not wait for the fetch to finish. A failure still
        /// stores an empty repository, because GetPoromotionsTask catches it.
        /// </summary>
        private async void WatchTimerOnElapsed()
        {
            Log.Info("Update promotions data");
            var result = await GetPoromotionsTask();
            _gameSession.SetPromotions(result);
        }

        /// <summary>
        /// Any exception from the API becomes an empty repository built from a zero-length array.
        /// The caller cannot tell a failure from a server reply with no promotions.
        /// </summary>
        private async Task<PromotionsRepository> GetPoromotionsTask()
        {
            try
            {
                var promotions = await _lobbyApi.GetAllActivePromotions();
                return new PromotionsRepository(promotions, this._gameSession);
            }
            catch
            {
                return new PromotionsRepository(new PromotionInfo[0], _gameSession);
            }
        }

        private void StopTimer()
        {
            if (_watchTimer != null)
            {
                _watchTimer.Stop();
                _watchTimer = null;
            }
        }

        public void Dispose()
        {
            // The flag is set first, so an UpdatePromotions call that starts after this returns
            // null without fetching.
            _isDisposed = true;
            StopTimer();
        }

        private static readonly Logger Log = LogManager.Default.GetLogger("PromotionService");
    }
}
