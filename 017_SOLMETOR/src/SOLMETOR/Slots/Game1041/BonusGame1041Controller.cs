/*
 * Runs a pick-style bonus round. On start it shows an intro popup, calls the bonus API's Start,
 * subscribes to the UI's select and finish events, and replays any picks already returned. Each
 * selection is chained onto a queue task, so picks reach the API's Choose call one at a time, and
 * the revealed icon is pushed into the UI. When the UI reports finish, the free-spin count and
 * multiplier from the last response are shown in the popup, written into CurrentResponse and
 * dispatched as a free-spin event before the bonus completes. A handled error sets a flag that
 * skips that finish path.
 */
using Evtero;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Screen;
using BRITEVEX.Machines.Networking.Model;
using SF.Common.Resources;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using Evtero.Ext;
using global::Core.Controllers.Infra.Events;
using System.Linq;
using Evtero.Scene;
using Evtero.Components;
using System;
using Core.Utils;
using BRITEVEX.Shared.Common;
using SOLMETOR.Areas.MachineScreen.Slots;
using SOLMETOR.Controllers.Events;
using SOLMETOR.Slots.Core;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SOLMETOR.Slots.Game1041
{
    public class BonusGame1041Controller: BonusGameControllerBase
    {

        private readonly Dictionary<int, string> _winPopupStates = new Dictionary<int, string>()
        {
            { 0, "show_twenty" },
            { 1, "show_fifteen" },
            { 2, "show_eleven" },
            { 3, "show_ten" },
            { 4, "show_seven" },
            { 5, "show_five" },
            { 6, "show_wild_star" }
        };


        private readonly BonusGameExecutableApi _api;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly ShowPopupCommand _showPopupCommand;

        private Bonus1041UI _bonus1041UI;
        private SceneObject _popup;

        private CommonResponse _response;

        private long _bonusUniqueId;

        private ResourceHierarchyHolder _cm;


        /// <summary>
        /// Holds the most recent Choose call, so a later pick or the finish handler can wait for
        /// its response.
        /// </summary>
        private Task<CommonResponse> _choose;
        /// <summary>
        /// Set when HandleException reports a handled error; ProcessFinish awards nothing while it
        /// is true.
        /// </summary>
        private bool _errorOccured;

        /// <summary>
        /// Completed only after a pick's response has been applied to the UI; the next pick waits
        /// on it as well as on _choose.
        /// </summary>
        private TaskCompletionSource<bool> _completeTask;

        public SpinResponseEx CurrentResponse { get; set; }
        /// <summary>
        /// Tail of the selection queue; it starts completed so the first pick does not wait.
        /// </summary>
        private Task _queueTask = TaskUtils.CompletedTask;


        public BonusGame1041Controller(CommandFactory commandFactory, RootEventAggregator rootEventAggregator, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, BonusGameExecutableApi api) : base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _api = api;

            _showPopupCommand = commandFactory.Get<ShowPopupCommand>();
        }

        /// <summary>
        /// Records a handled error so the finish path does not read prizes from a failed response.
        /// </summary>
        protected override async Task<bool> HandleException(CommonResponse response)
        {
            var exceptionHandled = await base.HandleException(response);
            if (exceptionHandled)
                _errorOccured = true;

            return exceptionHandled;
        }

        private async void ProcessSelection(int userSelection, Button btn)
        {
            // Each call takes the current tail and replaces it with a block that awaits that tail
            // and then this pick's localTaskSource, so the next pick can start only after this
            // one's response is applied.
            var qTask = _queueTask;
            var localTaskSource = new TaskCompletionSource<bool>();
            _queueTask = Exec
                .AsyncBlock(() => qTask)
                .With(async pt=>
                {
                    await pt();

                    await localTaskSource.Task;
                })
                .Build();
            await qTask;
            // Besides the queue, waits for the previous Choose call and for its result to reach
            // the UI.
            if (_choose != null)
            {
                await _choose;
                await _completeTask.Task;
            }

            // After the UI reports completion, later selections make no API call.
            if (!_bonus1041UI.IsComplete)
            {
                _completeTask = new TaskCompletionSource<bool>();
                _choose = _api.Choose(GameId, _bonusUniqueId, IsRestored, userSelection, null, ViewContext, StopToken);
                _response = await _choose;

                if (!await HandleException(_response))
                {
                    _bonus1041UI.Answer = _response.icons;
                    // While the bonus is OPEN, icons line up with userChoices, so this pick's
                    // position in that list is used; for example, userChoices {4, 1, 7} and a pick
                    // of 7 give index 2. Otherwise the selection itself is the index.
                    int i = _response.bonusState == "OPEN" ? _response.userChoices.ToList().IndexOf(userSelection) : userSelection;
                    _bonus1041UI.OnSelectResponse(_response.icons[i], btn);
                    _completeTask.TrySetResult(true);
                    localTaskSource.TrySetResult(true);
                }
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _cm = _gameContentProvider.GameContentManagers(GameId);

            // The asset name is built by replacing "@" with the screen's aspect string; the popup
            // below uses the same rule.
            var sceneBonus = _cm.Map[BRITEVEX.Machines.GameStruct.Bonus].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            sceneBonus.Initialize();
            _bonus1041UI = new Bonus1041UI(sceneBonus);
            _popup = _cm.Map["common/popups"].Load<SceneObject>("scenePopup@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _popup.Initialize();
        }

        protected override async void OnStart()
        {
            base.OnStart();
            // The popup shows the "triggered" state for 3000 ms, then returns to the default
            // state.
            this._popup.FindById<SceneObject>("Mode").PostStateMachineEvent("triggered");

            await _showPopupCommand.Execute(_popup, ViewContext, StopToken, 3000f);
            this._popup.FindById<SceneObject>("Mode").PostStateMachineEvent(RootSceneObject.STATE_DEFAULT);

            var r = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            // If Start fails, the method returns before the handlers are attached, so UI
            // selections reach no handler.
            if (await HandleException(r))
                return;
            this._bonusUniqueId = r.bonusUniqueId;

            this._bonus1041UI.OnSelect += ProcessSelection;
            this._bonus1041UI.OnFinish += ProcessFinish;

            Canvas.AddChild(this._bonus1041UI.SceneObject);
            {
                // Replays earlier picks on a restored session, pairing userChoices[i] with
                // icons[i]; null choices mean there is nothing to replay, and picks with no
                // matching button are skipped.
                var length = r.userChoices != null ? r.userChoices.Length : 0;
                for (int i = 0; i < length; i++)
                {
                    var btn = _bonus1041UI.GetButtonByUserChoise(r.userChoices[i]);
                    if (btn != null)
                        _bonus1041UI.OnSelectResponse(r.icons[i], btn);
                }
            }

            this._bonus1041UI.AnimateGlow(StopToken);
        }

        protected override void OnStop()
        {
            // Handlers are detached before the scene is removed, so no late pick reaches the API.
            this._bonus1041UI.OnSelect -= ProcessSelection;
            this._bonus1041UI.OnFinish -= ProcessFinish;

            Canvas.RemoveChild(this._bonus1041UI.SceneObject, ComponentRemoveMode.Default);
            base.OnStop();

        }

        protected override void OnDispose()
        {
            this._bonus1041UI.SceneObject.Dispose();
            this._popup.Dispose();
            _cm.Dispose();
            base.OnDispose();
        }

        private async void ProcessFinish(int id, int wilds)
        {
            // Waits for the last pick so that _response holds the final prizes.
            if (_choose != null)
            {
                await _choose;
            }

            if (!_errorOccured)
            {
                this._bonus1041UI.SceneObject.Hidden = true;
                this._popup.FindById<SceneObject>("Mode").PostStateMachineEvent("wild_pick_screen");

                //Спины и множитель нужно взять из ответа.
                int spins = (int)this._response.bonusPrizes.Single(x => x.type =="SIMPLE_FREE_SPINS").value;
                // Single throws unless the response has exactly one prize of each of these types.
                int multiplier = (int)this._response.bonusPrizes.Single(x => x.type == "FREE_SPINS_MULTIPLIER").value;
                var spinsText = this._popup.FindById<SceneObject>("FreeSpins");
                var multiplierText = this._popup.FindById<SceneObject>("Multiplier");
                spinsText.PostStateMachineEvent(spins.ToString());
                multiplierText.PostStateMachineEvent($"x{multiplier}");

                await _showPopupCommand.Execute(_popup, ViewContext, StopToken, 4000f);

                this._popup.FindById<SceneObject>("Mode").PostStateMachineEvent(RootSceneObject.STATE_DEFAULT);
                
                // Marks the spin response as starting free spins with the awarded count and clears
                // its bonus flag before the event is sent.
                var _ = CurrentResponse;
                _.FreeSpins.Count = spins;
                _.IsBonus = false;
                _.FreeSpins.IsBegin = true;

                //Отправляем евент фриспинов.
                DispatchBubblingEvent(new OnFreeSpinEvent(spins));
                //Сообщаем об окончании бонуса.
                Complete(spins);
            }
        }
    }
}
