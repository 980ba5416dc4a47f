/*
 * Decides, after a spin, whether a new room or machine unlock popup should appear, and which game
 * and timer it shows. Execute runs HandleRoomUnlocked, logs any failure, and always passes the
 * resulting destination on to RoomScrollEventCommand. HandleRoomUnlocked locks the view and shows
 * a loading overlay. It then syncs game info and compares the session's temporarily unlocked games
 * with the caller's cached list to find new ones. A static UnlockCache, shared by all instances,
 * holds unlocks found during free spins and replays them on a later non-free-spin call until its
 * expiry passes.
 */
using System;
using System.Linq;
using System.Threading;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using System.Threading.Tasks;
using System.Collections.Generic;
using BRITEVEX.Machines.Controllers.Events;
using Evtero;
using RemoteResources;
using XLog;
using BRITEVEX.Shared.Navigation.Events;

namespace SOLMETOR.Areas.MachineScreen.UnlockGame
{
    public class HandleUnlockRoomOrCasinoCommand : CommandBase
    {
        private readonly SessionEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly LobbyApi _lobbyApi;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        private readonly AppSettings _appSettings;
        private readonly SyncGamesInfoCommand _syncGamesInfoCommand;
        private UpdateFeaturesCommand _updateFeaturesCommand;
        private RoomScrollEventCommand _roomScrollEventCommand;
        /// <summary>
        /// Shared by all instances. Before the first assignment it is the default struct, so both
        /// flags are false and GetAvailableUnlockGames returns null.
        /// </summary>
        private static UnlockCache unlockCache;

        private static readonly Logger Log = LogManager.Default.GetLogger("EndBonusCommand");

        /// <summary>
        /// Clears the shared cache in place. Dispose runs on the static field itself rather than on
        /// a copy of the struct, so the reset persists.
        /// </summary>
        public static void ResetUnlockedGamesList()
        {
            unlockCache.Dispose();
        }

        public HandleUnlockRoomOrCasinoCommand(
            SessionEventAggregator eventAggregator
            , GameSession gameSession
            , ControllerFactory controllerContext
            , IOverlayFactory loadingOverlayFactory
            , LobbyApi lobbyApi
            , CommandFactory commandFactory
            , IRemoteResourceManager<int, RemoteResource> remoteResourceManager
            , AppSettings appSettings)
        {
            _eventAggregator = eventAggregator;
            _gameSession = gameSession;
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
            _lobbyApi = lobbyApi;
            _remoteResourceManager = remoteResourceManager;
            _appSettings = appSettings;
            // Sibling commands are taken from the factory once, at construction, and reused on
            // every Execute.
            _syncGamesInfoCommand = commandFactory.Get<SyncGamesInfoCommand>();
            _updateFeaturesCommand = commandFactory.Get<UpdateFeaturesCommand>();
            _roomScrollEventCommand = commandFactory.Get<RoomScrollEventCommand>();
        }

        /// <summary>
        /// Returns the games sorted by room and then by position, plus a coming-soon stub placed in
        /// the highest room. For rooms 1, 2 and 3 the stub gets Room 3, so it joins the last group.
        /// </summary>
        private static IEnumerable<GameModel> GetGameInfos(IEnumerable<GameModel> gameInfos)
        {
            var list = gameInfos.OrderBy(item => item.Room).ThenBy(item => item.Position).ToList();
            var max = list.Max(item => item.Room);
            var game = GameModel.CreateStub();
            game.IsComingSoon = true;
            game.Room = max;
            list.Add(game);
            return list;
        }

        /// <summary>
        /// Any exception from HandleRoomUnlocked is logged and swallowed, which leaves the None
        /// destination built here. The scroll command still runs, and with a None destination it
        /// dispatches nothing.
        /// </summary>
        public async Task<OperationResult<NewRoomUnlockedPopupDestination>> Execute(ControllerBase controller,
            GamesRepository gameCache, IViewContext viewContext, CancellationToken stopToken, bool IsFreeSpins = false)
        {
            OperationResult<NewRoomUnlockedPopupDestination> handleResult =
                new OperationResult<NewRoomUnlockedPopupDestination>(new NewRoomUnlockedPopupDestination(
                    NewRoomUnlockedPopupDestinationType.None));
            try
            {
                handleResult = await HandleRoomUnlocked(controller, gameCache, viewContext, stopToken, IsFreeSpins);
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to handle casino/room unlock", ex);
            }
            _roomScrollEventCommand.Execute(controller, handleResult, _appSettings, _remoteResourceManager);
            return handleResult;
        }

        private async Task<OperationResult<NewRoomUnlockedPopupDestination>> HandleRoomUnlocked(ControllerBase controller, GamesRepository gameCache, IViewContext viewContext, CancellationToken stopToken, bool isFreeSpins)
        {
            // Nothing happens unless the session or the shared cache reports an unlock-24 feature.
            // Otherwise a None destination is returned without locking the view or publishing
            // UpdateGamesInfo.
            if (_gameSession.IsUnlock24FeatureAvailable || unlockCache.IsUnlock24FeatureAvailable)
            {
                using (var lockedContext = await viewContext.Lock(stopToken))
                {
                    using (_loadingOverlayFactory.Show(lockedContext))
                    {
                        try
                        {
                            // Runs while the view is locked and the overlay is shown. The
                            // comparison below reads _gameSession.Games after this sync.
                            await _syncGamesInfoCommand.Execute(lockedContext, stopToken);

                            // A game counts as new when it is temporarily unlocked now but was
                            // either absent from gameCache or not temporarily unlocked there. For
                            // example, cached flags {A:false, B:true} with A and B unlocked now
                            // give [A].
                            var unlockedGames = _gameSession.Games.FindTemporaryUnlocked()
                                .Where(item =>
                                {
                                    var cachedItem = gameCache.All.FirstOrDefault(oldItem => oldItem.GameId == item.GameId);
                                    return cachedItem == null || !cachedItem.IsTemporaryUnlocked;
                                }).ToArray();

                            // During free spins, new unlocks are only stored, together with the
                            // current feature flags, and no popup is shown. A later non-free-spin
                            // call picks them up from the cache.
                            if (isFreeSpins && unlockedGames.Length != 0)
                            {
                                unlockCache = new UnlockCache(unlockedGames, _gameSession.IsFeatureEnabled(GameFeature.UnlockRoom24), _gameSession.IsFeatureEnabled(GameFeature.UnlockGame24));
                                return new OperationResult<NewRoomUnlockedPopupDestination>(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
                            }
                            
                            // Outside free spins, cached games that have not expired replace the
                            // fresh list, even when the fresh list is empty.
                            if (!isFreeSpins && unlockCache.GetAvailableUnlockGames() != null)
                            {
                                unlockedGames = unlockCache.GetAvailableUnlockGames();
                            }

                            if (unlockedGames.Length != 0)
                            {
                                // Room mode takes priority when both the room and the game
                                // features apply.
                                if (_gameSession.IsFeatureEnabled(GameFeature.UnlockRoom24) || unlockCache.IsUnlockedRoom)
                                {
                                    var items = GetGameInfos(_gameSession.Games.All).ToList()
                                        .GroupBy(item => item.Room).OrderBy(item => item.Key).ToDictionary(item => item.Key, item => item);

                                    // This is the fallback if no fully unlocked room has a running
                                    // timer: the first new game and its own remaining time.
                                    var currentUnlockedGame = unlockedGames.First();
                                    long openInRoomRemainTime = currentUnlockedGame.OpenInRoomRemainTime;

                                    // Walks rooms from the highest number down and takes the first
                                    // one with no locked games and some positive
                                    // OpenInRoomRemainTime. For example, if room 3 has a locked
                                    // game and room 2 is fully open with times 0, 500 and 300,
                                    // room 2 is chosen.
                                    foreach (var room in items.OrderByDescending(key => key.Key))
                                    {
                                        var games = room.Value;
                                        if (!games.Where(item => item.IsLocked).Any())
                                        {
                                            if (games.Any(item => item.OpenInRoomRemainTime > 0))
                                            {
                                                currentUnlockedGame = games.First();
                                                // The timer is the smallest positive remaining time
                                                // in the room, while the game is the room's first by
                                                // position, so the two may come from different
                                                // games. In the example, the timer is 300.
                                                openInRoomRemainTime = games.Where(item => item.OpenInRoomRemainTime > 0).Min(item => item.OpenInRoomRemainTime);
                                                break;
                                            }
                                        }
                                    }

                                    // The popup controller runs inside the already locked context,
                                    // and its destination becomes the method's result.
                                    var result = await controller.CreateAndAddController<HandleRoomUnlockedController, NewRoomUnlockedPopupDestination>(
                                        _controllerContext, _loadingOverlayFactory,
                                        c =>
                                        {
                                            c.Mode = HandleRoomUnlockedControllerMode.Room;
                                            c.Game = currentUnlockedGame;
                                            c.OpenInRoomRemainTime = openInRoomRemainTime;
                                        },
                                        contextToLock: lockedContext, handleExceptions: true);
                                    return result;
                                }
                                else if (_gameSession.IsFeatureEnabled(GameFeature.UnlockGame24) || unlockCache.IsUnlockedGame)
                                {
                                    // Machine mode shows the new game with the longest remaining
                                    // time; for example, times 200 and 900 pick the 900 game.
                                    var game = unlockedGames.OrderByDescending(g => g.OpenInRoomRemainTime).First();
                                    var result = await controller.CreateAndAddController<HandleRoomUnlockedController, NewRoomUnlockedPopupDestination>(
                                        _controllerContext, _loadingOverlayFactory,
                                        c =>
                                        {
                                            c.Mode = HandleRoomUnlockedControllerMode.Machine;
                                            c.Game = game;
                                            c.OpenInRoomRemainTime = game.OpenInRoomRemainTime;
                                        },
                                        contextToLock: lockedContext, handleExceptions: true);
                                    return result;
                                }
                                // When there are new games but neither feature is enabled in the
                                // session or the cache, the cache is cleared and the method falls
                                // through to None.
                                ResetUnlockedGamesList();
                            }
                        }
                        finally
                        {
                            // Published on every path past the feature check, including the early
                            // returns and any exception inside the try.
                            _eventAggregator.UpdateGamesInfo.OnNext(Evtero.Unit.Nothing);
                        }
                    }
                }
            }
            return new OperationResult<NewRoomUnlockedPopupDestination>(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
        }

        /// <summary>
        /// Refreshes both unlock-24 feature flags in the session and returns whether the feature
        /// request completed.
        /// </summary>
        public async Task<bool> UpdateUnlockFeatures()
        {
            return await _updateFeaturesCommand.Execute(GameFeature.UnlockRoom24, GameFeature.UnlockGame24);
        }

        /// <summary>
        /// Record of unlocks found during free spins, kept with the feature flags in effect at that
        /// time and an expiry in ticks.
        /// </summary>
        private struct UnlockCache
        {
            private long _expiredDateInTicks;
            private GameModel[] _unlockedGames;

            public UnlockCache(GameModel[] unlockedGames, bool unlockRoom, bool unlockGame)
            {
                _unlockedGames = unlockedGames;
                IsUnlockedRoom = unlockRoom;
                IsUnlockedGame = unlockGame;
                // The expiry comes from the first game with a positive OpenInRoomRemainTime, using
                // that game's OpenRemainTime ticks.
                _expiredDateInTicks = _unlockedGames.Where(g => g.OpenInRoomRemainTime > 0).First().OpenRemainTime.Ticks;
            }

            public bool IsUnlock24FeatureAvailable => IsUnlockedGame || IsUnlockedRoom;

            public bool IsUnlockedGame { get; private set; }

            public bool IsUnlockedRoom { get; private set; }

            /// <summary>
            /// Returns the stored games while the expiry ticks are still above DateTime.Now.Ticks.
            /// It returns null once they have expired, after Dispose, or when the cache was never
            /// set.
            /// </summary>
            public GameModel[] GetAvailableUnlockGames()
            {
                if (_unlockedGames != null)
                {
                    var timespan = (_expiredDateInTicks - DateTime.Now.Ticks);
                    if (timespan > 0)
                    {
                        return _unlockedGames;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns every field to its default value, so the cache then behaves like a
            /// never-assigned one.
            /// </summary>
            public void Dispose()
            {
                _expiredDateInTicks = 0;
                IsUnlockedRoom = false;
                IsUnlockedGame = false;
                _unlockedGames = null;
            }
        }
    }
}
