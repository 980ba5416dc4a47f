/*
 * Runs a bonus round of up to four offers whose results come from the bonus API. Initialization
 * loads the bonus scene for the current screen ratio. Start calls the API, then loops: the wheel
 * blinks, a stop ends the spin, and a popup appears, until a level is accepted. The loop and the
 * stop-button handler share _response and _animationTask. A stop click, from the user or forced
 * after a timeout, makes ProcessSpinStopClicked fetch a result into _response and stop the UI. The
 * loop reads _response once the animation task finishes.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Utils;
using SOLMETOR.Slots.Core;

namespace SOLMETOR.Slots.Game1012.Bonus
{
    public class BonusGame1012Controller : BonusGameControllerBase
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;

        private ResourceHierarchyHolder _cmp;
        private Bonus1012UI _bonusUI;
        private IDisposable _bonusStopSubscription;

        private long _bonusUniqueId;
        private CommonResponse _response;

        private Task _animationTask;
        private bool _isBottomPanelBonusEnabled;
        private const int TimeOut = 4000;
        public const int OffersCount = 4;
        private const int BonusMultiplyer = 5;

        public BonusGame1012Controller(CommandFactory commandFactory,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings,
            BonusGameExecutableApi api,
            MachinesEventAggregator eventAggregator,
            GameSession gameSession,
            RootEventAggregator rootEventAggregator)
            : base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            this._screenSettings = screenSettings;
            _api = api;
            _eventAggregator = eventAggregator;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _cmp = _gameContentProvider.GameContentManagers(GameId);
            // The @ placeholder is replaced by the screen ratio's aspect string, so each aspect
            // ratio loads its own scene object from the bonus content map.
            var sceneUi = _cmp.Map["bonus"].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            sceneUi.Initialize();
            _bonusUI = new Bonus1012UI(sceneUi);
            // Subscribing here means stop clicks already reach ProcessSpinStopClicked when OnStart
            // begins the first spin.
            SubscribeToStopButton();
        }

        protected override async void OnStart()
        {
            base.OnStart();
            var response = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            if (await HandleException(response)) return;
            _bonusUniqueId = response.bonusUniqueId;
            // A stop requested during the start call returns before the scene is attached or
            // anything is shown.
            if (StopToken.IsCancellationRequested) return;
            Canvas.AddChild(_bonusUI.SceneObject);
            Restore(response);
            await _bonusUI.PlayIntroAnimation();

            // A completed task lets a restored round read the restored response at once;
            // SetUpAnimation replaces it with the blinking task otherwise.
            _animationTask = Task.FromResult(true);
            // Only a restore with a nonzero bonus round skips the first blink; a restore at round
            // zero spins as a fresh start.
            var isRestored = IsRestored && response.bonusRound != 0;

            if (!isRestored)
            {
                await SetUpAnimation();
            }

            int[] userChoises = new int[] { };
            double perRoundAmount = 0;
            double allRoundAmount = 0;
            double levelAmount = 0;
            bool levelCompleted = false;
            int remainingCount = OffersCount;
            do
            {
                // Whichever comes first, the animation or 4000 ms on the canvas frame pulse; if
                // the spin is still running, raising the stop click makes ProcessSpinStopClicked
                // request the result automatically.
                await Task.WhenAny(_animationTask, Evtero.GameTimer.Wait(TimeOut, Canvas.FramePulse));
                if (!_bonusUI.SpinStopped) _eventAggregator.ProcessStopButtonClick.OnNext(Unit.Nothing);

                await _animationTask;

                userChoises = _response.userChoices;
                // Example: totalWin 100 and levelAmount 50 give perRoundAmount 100 / 50 * 5 = 10
                // and a displayed levelAmount of 50 / 5 = 10.
                perRoundAmount = _response.totalWin / _response.levelAmount * BonusMultiplyer;
                allRoundAmount = _response.totalWin;
                levelAmount = _response.levelAmount / BonusMultiplyer;
                // Counts down from OffersCount by the server's round (round 1 gives 3); once the
                // previous count is 1 or less it becomes 0, so that popup offers no further round.
                remainingCount = remainingCount > 1 ? OffersCount - _response.bonusRound : 0;

                try
                {
                    levelCompleted = await _bonusUI.ShowPopup(userChoises, (long)levelAmount, remainingCount,  allRoundAmount, perRoundAmount, StopToken, isRestored);
                    // Declining the level starts blinking again for another spin.
                    if (!levelCompleted) await SetUpAnimation();
                }
                catch (OperationCanceledException) { return; }

                if (levelCompleted && remainingCount > 0)
                {
                    // Choice 1 tells the server the level was accepted; this happens only while
                    // offers remain.
                    response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 1, null, ViewContext, StopToken);
                    if (await HandleException(response))
                        return;
                }

                // After the first pass, every later API call reports a non-restored session.
                IsRestored = false;

            } while (!levelCompleted);
            // The session balance is credited locally with the total win before Complete reports
            // the same amount.
            _gameSession.Balance = _gameSession.Balance + allRoundAmount;
            Complete(allRoundAmount);

        }

        private async Task SetUpAnimation()
        {
            _animationTask = await _bonusUI.StartBlinking(StopToken);
            // The flag keeps the bottom panel from being enabled more than once per controller;
            // OnStop disables it.
            if (!_isBottomPanelBonusEnabled)
            {
                _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
                _isBottomPanelBonusEnabled = true;
            }

            _eventAggregator.BonusResponseRecieved.OnNext(true);
        }

        private void Restore(CommonResponse response)
        {
            _response = response;
        }

        private async void  ProcessSpinStopClicked()
        {
            // Dropping the subscription ignores further stop clicks while this request runs; both
            // branches subscribe again.
            _bonusStopSubscription?.Dispose();
            _response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);
            if (await HandleException(_response))
            {
                SubscribeToStopButton();
                // On failure the spin is not stopped; false signals that no result arrived.
                _eventAggregator.BonusResponseRecieved.OnNext(false);
            }
            else
            {
                SubscribeToStopButton();
                _bonusUI.SpinStop(_response);
            }
        }

        private void SubscribeToStopButton()
        {
            _bonusStopSubscription = _eventAggregator.BonusStopClicked.WeakSubscribe(this, (h, d) => h.ProcessSpinStopClicked());
        }

        protected override void OnStop()
        {
            Canvas.RemoveChild(_bonusUI.SceneObject);
            _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _bonusStopSubscription.Dispose();
            _bonusUI.Dispose();
            _cmp.Dispose();
            base.OnDispose();
        }
    }
}
