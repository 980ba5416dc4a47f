/*
 * Keeps the lobby and casino banner repositories filled from the server's user messages.
 * WatchBanners creates a polling task that calls GetUserMessages every five minutes. Each result
 * goes to OnMessagesUpdated, which stores the messages in both repositories and raises the
 * matching event only for a repository that reports a change. UpdateBannerData(true) forces an
 * immediate poll. WatchBanners must run first, because the forced poll and Dispose both depend on
 * the polling task it creates.
 */
using Core.Utils;
using Evtero.Src.Utils;
using Newtonsoft.Json.Linq;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using SF.Common.Utils;
using SF.Common.Utils.Polling;
using SF.Common.Utils.Polling.Implementation;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace BRITEVEX.Shared.API.Model.Lobby.Banner
{
    public class BannerService : IDisposable
    {
        /// <summary>
        /// The interval is in seconds and is read with TimeSpan.FromSeconds: 5 * 60 = 300 s.
        /// PromotionService's Period is in milliseconds instead.
        /// </summary>
        private const int Period = 5 * 60;

        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("BannerService");

        /// <summary>
        /// Both events start with an empty handler, so they have a subscriber even before anyone
        /// attaches.
        /// </summary>
        public event Action<BannersRepository<LobbyBanner>> LobbyBannersChanged = _ => { };
        public event Action<BannersRepository<CasinoBanner>> CasinoBannersChanged = _ => { };

        private readonly LobbyApi _lobbyApi;
        private readonly BannersRepository<LobbyBanner> _lobbyBannersRepository;
        private readonly BannersRepository<CasinoBanner> _casinoBannersRepository;
        private readonly IPollingService _pollingService;
        private readonly ExecutionStrategies _executionStrategies;
        /// <summary>
        /// A single-slot semaphore, so forced polls run one at a time.
        /// </summary>
        private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);

        private IPollingTask<UserMessage[]> _updateMessages;

        public BannerService(LobbyApi lobbyApi,
            BannersRepository<LobbyBanner> lobbyBannersRepository, BannersRepository<CasinoBanner> casinoBannersRepository,
            IPollingService pollingService, ExecutionStrategies executionStrategies)
        {
            _lobbyApi = lobbyApi;
            _lobbyBannersRepository = lobbyBannersRepository;
            _casinoBannersRepository = casinoBannersRepository;
            _pollingService = pollingService;
            _executionStrategies = executionStrategies;
        }

        /// <summary>
        /// Must be called off the main thread, as the guard checks. Calling it again replaces
        /// _updateMessages without unsubscribing from or disposing the earlier task.
        /// </summary>
        public void WatchBanners()
        {
            Guard.EnsureThread(Guard.ThreadType.NotMain);

            // The lambda ignores the token supplied by the polling service and passes
            // CancellationToken.None to WithCancellation.
            _updateMessages = _pollingService.CreatePollingTask(TimeSpan.FromSeconds(Period), token => UpdateMessages().WithCancellation(CancellationToken.None));       
            _updateMessages.DataUpdated += OnMessagesUpdated;
        }

        /// <summary>
        /// Passing true forces a poll right away. Passing false (the default) makes the call return
        /// without doing anything.
        /// </summary>
        public void UpdateBannerData(bool ignoreNotChanged = false)
        {
            if (ignoreNotChanged)
            {
                ForcePollTasks();
                return;
            }
        }

        public void SetPromotionBannerData(UserMessage[] messages)
        {
            _lobbyBannersRepository.SetData(messages);
            _casinoBannersRepository.SetData(messages);
        }

        private async Task<UserMessage[]> UpdateMessages()
        {
            // IgnoreException is given null as its fallback value. If GetUserMessages throws, this
            // method therefore returns null instead of propagating the exception.
            var result = await Exec
                .AsyncBlock<UserMessage[]>(async () =>
                     await _lobbyApi.GetUserMessages())
                .With(func => _executionStrategies.IgnoreException<Exception, UserMessage[]>(func, null))
                .Build();

            return result;
        }

        private void OnMessagesUpdated()
        {
            // .Result blocks the calling thread until the polling task's data is ready.
            var messages = _updateMessages.GetData().Result;
            // A null here is the swallowed-failure value from UpdateMessages. The repositories
            // keep their previous banners and no event fires.
            if (messages == null)
            {
                return;
            }

            SetPromotionBannerData(messages);

            // Each repository is checked on its own, so a change to the casino banners alone
            // raises only CasinoBannersChanged.
            if (_lobbyBannersRepository.IsChanged)
            {
                LobbyBannersChanged?.Invoke(_lobbyBannersRepository);
            }

            if (_casinoBannersRepository.IsChanged)
            {
                CasinoBannersChanged?.Invoke(_casinoBannersRepository);
            }
        }

        /// <summary>
        /// This is async void, so the caller cannot await it, and exceptions thrown after the first
        /// await are not returned to the caller.
        /// </summary>
        private async void ForcePollTasks()
        {
            try
            {
                await _semaphore.WaitAsync();
                // The cast gives null if WatchBanners has not run yet or the task does not
                // implement IPollingTaskImpl. In that case nothing is polled.
                var pollingTask = _updateMessages as IPollingTaskImpl;
                if (pollingTask != null)
                {
                    pollingTask.Poll();
                    pollingTask.Elapsed = pollingTask.Interval;
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void Dispose()
        {
            if (_updateMessages != null)
            {
                // Unsubscribing before disposal stops a late DataUpdated from reaching this
                // service.
                _updateMessages.DataUpdated -= OnMessagesUpdated;
                ((IDisposable)_updateMessages).Dispose();
            }
        }
    }
}
