/*
 * Prepares a slot machine before play in three calls. Init starts the start-game request on the
 * game's context, wrapped in retry and error-popup strategies, and stores its task. Load loads
 * every slot component through the resource manager while reporting progress. BuildResult awaits
 * the request, sets up bets, merges the JSON machine config and packs everything into a
 * SlotPreloaderResult. Init must run first, because the other two use the resource manager,
 * stopwatch and task it stores.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Core;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.MachineScreen;
using SOLMETOR.Areas.MachineScreen.Config.Dto;
using Evtero;
using Evtero.Ext;
using Evtero.Json;
using SF.Common;
using SF.Common.Screen;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.PreloaderStrategy;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Resources;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Settings;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Controllers.Slot
{
    public class SlotPreloaderStrategy : IPreloaderStrategy<SlotPreloaderResult>
    {
        /// <summary>
        /// Delegate factory: the caller supplies the game and contest ids, and the container
        /// resolves the remaining constructor parameters.
        /// </summary>
        public delegate SlotPreloaderStrategy Factory(int gameId, long contestId);

        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("SlotPreloaderStrategy");

        private readonly int _gameId;

        private readonly long _contestId;

        private readonly Evtero.Game _game;

        private readonly IContestApi _contestApi;

        private readonly ExecutionStrategies _executionStrategies;

        private readonly MachinesExecutionStrategies _machinesExecutionStrategies;

        private readonly ClassicExecutionStrategies _classicExecutionStrategies;

        private readonly SessionEventAggregator _sessionEventAggregator;

        private readonly ScreenSettings _screenSettings;

        private readonly AppSettings _appSettings;

        private readonly BetManager _betManager;

        /// <summary>
        /// Assigned in Init only after the context switch completes, and awaited in BuildResult; it
        /// stays null until then.
        /// </summary>
        private Task<OperationResult<StartGameResponseEx>> _startRequesTask;

        /// <summary>
        /// Taken from the machine table for this game at construction; Load loads them in this
        /// order.
        /// </summary>
        private readonly SlotComponentBase[] _components;

        private IResourceManager _resourceManager;
        /// <summary>
        /// Started in Init; its elapsed time when BuildResult finishes becomes LoadingTime, so it
        /// covers the request, component loading and config parsing.
        /// </summary>
        private Stopwatch _stopwatch;

        public SlotPreloaderStrategy(int gameId,
            long contestId,
            MachineTable machineTable,
            Evtero.Game game,
            IContestApi contestApi,
            ExecutionStrategies executionStrategies,
            MachinesExecutionStrategies machinesExecutionStrategies,
            ClassicExecutionStrategies classicExecutionStrategies,
            SessionEventAggregator sessionEventAggregator,
            ScreenSettings screenSettings,
            AppSettings appSettings,
            BetManager betManager)
        {
            _gameId = gameId;
            _contestId = contestId;
            _game = game;
            _contestApi = contestApi;
            _executionStrategies = executionStrategies;
            _machinesExecutionStrategies = machinesExecutionStrategies;
            _classicExecutionStrategies = classicExecutionStrategies;
            _sessionEventAggregator = sessionEventAggregator;
            _screenSettings = screenSettings;
            _appSettings = appSettings;
            _betManager = betManager;
            _components = machineTable.GetSlotData(_gameId).SlotComponents;
        }

        public string ContentDirectory { get { return "slot"; } }

        /// <summary>
        /// Because this is async void, it returns to the caller at the first await, and the caller
        /// cannot await it. The request below is created only after execution resumes on the game's
        /// context.
        /// </summary>
        public async void Init(IGameApi gameApi, IResourceManager resourceManager, IViewContext viewContext, CancellationToken stopToken)
        {
            _stopwatch = Stopwatch.StartNew();
            _resourceManager = resourceManager;

            await SwitchContext.To(_game);

            // Each With hands the function built so far to a strategy: retry with a popup when
            // there is no internet, or an error popup when the machine is locked or the API
            // throws. Each strategy receives an empty OperationResult. The two machine strategies
            // also push UpdateGamesInfo so the game list refreshes.
            _startRequesTask = Exec.AsyncBlock(() => gameApi.StartGame(_gameId, _contestId).AsOperationResult())
                .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, new OperationResult<StartGameResponseEx>(), stopToken))
                .With(func => _classicExecutionStrategies.ShowErrorOnOpenMachineLocked(func, viewContext, _gameId, new OperationResult<StartGameResponseEx>(), stopToken))
                .With(func => _machinesExecutionStrategies.ShowErrorOnMachineLocked(func, viewContext, new OperationResult<StartGameResponseEx>(), stopToken, () => _sessionEventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing)))
                .With(func => _machinesExecutionStrategies.ShowErrorOnApiResponseException(func, viewContext, new OperationResult<StartGameResponseEx>(), stopToken, () => _sessionEventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing)))
                .Build();
        }

        public void Load(IProgress<float> progress, CancellationToken stopToken)
        {
            Log.Trace("Start loading components");
            
            var componentLoadingTime = new long[_components.Length];
            var sw = new Stopwatch();
            // The components share 85 progress units split into length + 1 steps. With 4
            // components, step = 85 / 5 = 17, so the reports are 27, 44, 61 and 78.
            var step = (100f - 15f) / (_components.Length + 1);
            for (var i = 0; i < _components.Length; i++)
            {
                // Cancellation is checked only between components, never during one. The remaining
                // components stay unloaded, and Load returns normally.
                if (stopToken.IsCancellationRequested)
                    break;

                var component = _components[i];
                // Progress is reported before each component loads, not after.
                progress.Report(step * (i + 1) + 10f);

                sw.Restart();
                component.Load(_resourceManager);
                componentLoadingTime[i] = sw.ElapsedMilliseconds;
            }

            // The sorted report is built only when trace logging is on. Zip pairs timings with
            // components by index, so components skipped after cancellation show 0 ms.
            if (Log.IsEnabled(XLog.LogLevel.Trace))
            {
                Log.Trace("Top 5 heavy components:\n" + string.Join(
                    "\n",
                    componentLoadingTime
                        .Zip(_components, (t, c) => new Tuple<long, IResourceLoader>(t, c))
                        .OrderByDescending(t => t.Item1)
                        .Take(5)
                        .Select(t => string.Format("Component '{0}' - {1}ms", t.Item2.GetType(), t.Item1)))
                );
            }
        }

        /// <summary>
        /// The 3 and true arguments are passed to GetContestsInfo as they stand. IgnoreException is
        /// given null as its fallback, so callers should be ready for a null response.
        /// </summary>
        private async Task<ContestInfoResponse> LoadContestInfo(long contestId, int gameid, int userLimit)
        {
            return await Exec.AsyncBlock(() => _contestApi.GetContestsInfo(contestId, gameid, userLimit, 3, true, true))
                .With(func => _executionStrategies.IgnoreException<Exception, ContestInfoResponse>(func, null))
                .Build();
        }

        public async Task<OperationResult<SlotPreloaderResult>> BuildResult()
        {
            var enviroment = new GameEnvironment();

            // The contest request starts before the start-game task is awaited, so the two run at
            // once. It is not awaited here; the task is handed on through ContestInfoTask. WideA
            // screens ask for 5 users and the others for 3.
            var contestInfoTask = LoadContestInfo(_contestId, _gameId,
                _screenSettings.ScreenRatio.Type == AspectType.WideA ? 5 : 3);
            // Get game response
            var startGameResponse = await _startRequesTask.ConfigureAwait(false);
            // On cancellation an empty result is returned, before bets or config are touched.
            if (startGameResponse.IsCancelled)
                return new OperationResult<SlotPreloaderResult>();
            
            // The bet manager is seeded from the server response and the last bet saved in the app
            // settings.
            _betManager.Initialize(startGameResponse.Result, _appSettings.LastBet.Value);

            Log.Trace("Loading machine config");
            // For game 7 the code tries game_config_7.json, then game_config.json. If OpenStream
            // returns null for both, the defaults are used alone. default_config.json is opened
            // unconditionally.
            using (Stream stream = _resourceManager.OpenStream("default_config.json"))
            using (var gameConfigStream = _resourceManager.OpenStream(string.Format("game_config_{0}.json", _gameId)) ?? _resourceManager.OpenStream("game_config.json"))
            {
                var defaultResult = new JsonReader().Read(stream) as Dictionary<string, object>;

                if (gameConfigStream != null)
                {
                    var jsonReader = new JsonReader();
                    var gameResult = (jsonReader.Read(gameConfigStream) as Dictionary<string, object>);
                    // Game values are merged into defaultResult in place, so defaultResult becomes
                    // the final config that is deserialized below.
                    Merge(gameResult, defaultResult);
                }

                var statusBarContainerHeight = 0;
                // The status bar height comes from the game's current projection, read on the
                // game's context through ContextMarshaller, and is passed into ClassicGameConfig.
                ContextMarshaller.Marshal(_game,
                    () => statusBarContainerHeight = _game.GetCurrentProjection().ToRectangle().Height);
                enviroment.GameConfig = new ClassicGameConfig(JsonDeserializer.Deserialize<ClassicConfig>(defaultResult), statusBarContainerHeight);
            }
            
            return new OperationResult<SlotPreloaderResult>(new SlotPreloaderResult
            {
                ResourceProvider = _resourceManager,
                Response = startGameResponse.Result,
                GameEnvironment = enviroment,
                GameConfig = enviroment.GameConfig,
                GameId = _gameId,
                ContestId = _contestId,
                ContestInfoTask = contestInfoTask,
                LoadingTime = _stopwatch.Elapsed
            });
        }

        /// <summary>
        /// This is a recursive merge that mutates `to`. When both sides hold a dictionary under the
        /// same key, they are merged key by key; any other value replaces the old one or is added.
        /// Example: to {a:{x:1,y:2}} merged with from {a:{y:3},b:4} gives {a:{x:1,y:3},b:4}.
        /// </summary>
        private void Merge(Dictionary<string, object> from, Dictionary<string, object> to)
        {
            foreach (var key in from.Keys)
            {
                if (to.ContainsKey(key) && to[key] is Dictionary<string, object> && from[key] is Dictionary<string, object>)
                {
                    Merge(from[key] as Dictionary<string, object>, to[key] as Dictionary<string, object>);
                }
                else
                {
                    to[key] = from[key];
                }
            }
        }
    }
}
