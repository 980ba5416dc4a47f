/*
 * Runs a spinning bonus round. OnInitialize loads the bonus scene, the intro and win popups and
 * the sound scene. OnStart shows the intro and, unless a restored session is already past level 0,
 * waits for the player's spin click. It then asks the server for one result per remaining spin,
 * adding each spin's multiplier to a running total that is published as an amount.
 * BonusSpinClicked releases the wait by completing the TaskCompletionSource that WaitForSpinClick
 * creates. OnStop takes the objects off the canvas, and OnDispose releases them.
 */
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace SOLMETOR.Slots.Game1018.Bonus
{
    public class BonusGame1018Controller : BonusGameControllerBase
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;
        private readonly BetManager _betManager;
        private readonly GamerSettings _gamerSettings;
        private BonusGame1018UI _ui;
        private ResourceHierarchyHolder _cmp;
        private long _bonusUniqueId;
        /// <summary>
        /// Total number of spins, taken from bonusMaxLevel; the spin loop runs from _spinsIndex up
        /// to but not including this value.
        /// </summary>
        private int _spinsCount;
        /// <summary>
        /// Created by WaitForSpinClick and completed by BonusSpinClicked; TrySetResult means later
        /// clicks on an already completed source change nothing.
        /// </summary>
        private TaskCompletionSource<bool> _spinTcs;
        private IDisposable _bonusSpinSubscription;
        private int _spinsIndex;
        private SceneObject _intro;
        private SceneObject _win;
        private SceneObject _sounds;
        private SoundPlayerSceneObject _bonusLoopSound;
        /// <summary>
        /// Records that EnableBonusBottomPanel was sent, so OnStop sends DisableBonusBottomPanel
        /// only in that case; restored runs past level 0 never enable the panel.
        /// </summary>
        private bool _bonusPanelEnabled;
        /// <summary>
        /// Running sum of per-spin multipliers in bet units; multiplied by TotalBet it gives the
        /// amount sent through SetResumedWinAmount.
        /// </summary>
        private int _winMultiplier;

        public BonusGame1018Controller(CommandFactory commandFactory, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, BonusGameExecutableApi api, MachinesEventAggregator eventAggregator, GameSession gameSession, BetManager betManager, GamerSettings gamerSettings, RootEventAggregator rootEventAggregator)
            : base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _api = api;
            _eventAggregator = eventAggregator;
            _gameSession = gameSession;
            _betManager = betManager;
            _gamerSettings = gamerSettings;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" in the resource name is replaced with the current aspect string, so the
            // layout loaded matches the screen ratio.
            var bonusObj = _cmp.Map["bonus"].Load<SceneObject>("sceneBonus@.object"
                .Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

            bonusObj.Initialize();

            _intro = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object"
                .Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

            _win = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object"
                .Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

            _sounds = _cmp.Map["slot"].Load<SceneObject>("sceneSoundGame.object");

            // The returned subscription is kept so OnDispose can release it.
            _bonusSpinSubscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, (h, d) => BonusSpinClicked());

            _ui = new BonusGame1018UI(bonusObj);

            var wheelClickSound = _sounds.FindById<SoundPlayerSceneObject>("WheelSingleClick");
            _ui.SectorChanged += () =>
            {
                // Stopping before playing restarts the click for every sector change, even if the
                // previous click is still sounding.
                wheelClickSound.Stop();
                wheelClickSound.Play();
            };
            _ui.SpinStarted += () =>
            {

            };
            _ui.SpinStoped += () =>
            {
                _sounds.FindById<SoundPlayerSceneObject>("WheelStop").Play();
            };
        }

        private void BonusSpinClicked()
        {
            // Forwards the click as a stop-button press and releases the await in
            // StartBonusAction.
            _eventAggregator.ProcessStopButtonClick.OnNext(Unit.Nothing);
            _spinTcs.TrySetResult(true);
        }

        /// <summary>
        /// Cancellation through StopToken is swallowed, and the finally block calls Complete(-1d)
        /// however StartBonusAction ends.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            try
            {
                await StartBonusAction();
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                Complete(-1d);
            }
        }

        private async Task ShowWinPopup(double totalWin)
        {
            _sounds.FindById<SoundPlayerSceneObject>("BonusOutro").Play();
            _win.FindById<TextRendererSceneObject>("WinText").Text = totalWin.ToShortenedString(6, "#,0", true);
            Canvas.AddChild(_win);
            var winModes = _win.FindById<SceneObject>("Modes");
            await winModes.PostStateMachineEventAsync("play");
            // The popup stays between its play and disappearance states for 2 seconds, and
            // StopToken can cancel this wait.
            await GameTimer.Wait(2000, Canvas.FramePulse, StopToken);
            await winModes.PostStateMachineEventAsync("disappearance");
            Canvas.RemoveChild(_win);
        }

        private async Task ShowIntroPopup()
        {
            _sounds.FindById<SoundPlayerSceneObject>("BonusIntro").Play();
            Canvas.AddChild(_intro);
            var modes = _intro.FindById<SceneObject>("Modes");
            await modes.PostStateMachineEventAsync("play");
            await GameTimer.Wait(2000, Canvas.FramePulse, StopToken);
            await modes.PostStateMachineEventAsync("disappearance");
            Canvas.RemoveChild(_intro);
        }

        private async Task StartBonusAction()
        {
            Canvas.AddChild(_sounds);

            await ShowIntroPopup();

            Canvas.AddChild(_ui.SceneObject);

            _ui.CleanIndicator();
            _ui.DimmObjects();

            _bonusLoopSound = _sounds.FindById<SoundPlayerSceneObject>("BonusLoop");
            _bonusLoopSound.Loop = true;
            _bonusLoopSound.Play();

            await _ui.Appearance();
            await _ui.SwitchToGame();

            var startSoud = _sounds.FindById<SoundPlayerSceneObject>("ReelSpinBackground");

            // If HandleException reports true, the round ends here; OnStart's finally still calls
            // Complete.
            var start = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            if (await HandleException(start))
                return;

            _bonusUniqueId = start.bonusUniqueId;


            if (StopToken.IsCancellationRequested)
                return;

            if (IsRestored && start.bonusLevel != 0)
            {
                // Rebuilds the multiplier from earlier choices using integer division; for
                // example, choices {4, 6} with multiplayer 2 give 10 / 2 = 5, and the shown amount
                // becomes 5 × TotalBet.
                _winMultiplier = start.userChoices.Sum() / start.multiplayer;
                _eventAggregator.SetResumedWinAmount.OnNext(_winMultiplier * _betManager.TotalBet);
            }

            // A fresh round, or a restore that never got past level 0, shows the spin button and
            // waits for the player's click before continuing.
            if (!IsRestored || start.bonusLevel == 0)
            {
                await _ui.ShowSpin();

                _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
                _bonusPanelEnabled = true;
                _eventAggregator.BonusSpinComplete.OnNext(true);

                await WaitForSpinClick();

                // Lowers the background loop during the hit animation; the volume returns to 1
                // after StartAnimationTask finishes.
                _bonusLoopSound.Player.Volume = 0.2f;

                _ui.PlayIntroAnimation(
                    _sounds.FindById<SoundPlayerSceneObject>("BonusHit0"),
                    _sounds.FindById<SoundPlayerSceneObject>("BonusHit1"),
                    _sounds.FindById<SoundPlayerSceneObject>("BonusHit2"));

                await _ui.HideSpin();

                await GameTimer.Wait(3000, Canvas.FramePulse, StopToken);

                // Set after the 3-second wait and before StartAnimationTask is awaited.
                _ui.Completed = true;

                await _ui.StartAnimationTask;

                _bonusLoopSound.Player.Volume = 1f;
            }

            // Sets the loop bounds; for example, bonusLevel 2 with bonusMaxLevel 5 runs spins 2, 3
            // and 4, so a restored round continues where it stopped.
            SetBonusData(start);

            _sounds.FindById<SoundPlayerSceneObject>("WheelStop").Play();

            await _ui.PlayPreGameAnimation(start);

            var totalWin = 0d;

            await GameTimer.Wait(500, Canvas.FramePulse, StopToken);

            // Keeps the screen on during the spins; both the error return below and OnStop put
            // back the player's ScreenLockDuringAutospin setting.
            _win.Game.Platform.GameView.KeepScreenOn = true;

            for (var spinsIndex = _spinsIndex; spinsIndex < _spinsCount; spinsIndex++)
            {
                _ui.SetSpinNumber(spinsIndex, _spinsCount);

                var spinSound = _ui.StartSpinAnimation();

                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);

                // Starting the 2.5-second timer before the Choose request lets the request run
                // during the animation, so a spin lasts at least about 3 seconds in all, counting
                // the earlier 500 ms.
                var delayTask = GameTimer.Wait(2500, Canvas.FramePulse, StopToken);
                var spin = await _api.Choose(GameId, _bonusUniqueId, IsRestored, spinsIndex, null, ViewContext, StopToken);
                if (await HandleException(spin))
                {
                    _win.Game.Platform.GameView.KeepScreenOn = _gamerSettings.ScreenLockDuringAutospin;
                    return;
                }

                await delayTask;

                _ui.Stop(spin, start.icons);

                await spinSound;

                // The spin's multiplier is the icon value at the server's chosen index divided by
                // multiplayer, using integer division; for example, icon 10 with multiplayer 2
                // adds 5.
                var last = start.icons[spin.userSelection] / spin.multiplayer;
                _winMultiplier += last;
                _eventAggregator.SetResumedWinAmount.OnNext(_winMultiplier * _betManager.TotalBet);

                await _ui.ShowFadeAnimation();

                // Overwritten each spin with the server's total, so the value after the last spin
                // is the one paid; if no spins remain, it stays 0.
                totalWin = spin.totalWin;
            }

            _bonusLoopSound.Stop();

            await ShowWinPopup(totalWin);

            // Credits the win to the local session balance before the round completes.
            _gameSession.Balance += totalWin;

            Complete(totalWin);
        }

        private void SetBonusData(CommonResponse start)
        {
            _spinsCount = start.bonusMaxLevel;
            _spinsIndex = start.bonusLevel;
        }

        private Task WaitForSpinClick()
        {
            _spinTcs = new TaskCompletionSource<bool>();
            return _spinTcs.Task;
        }

        protected override void OnStop()
        {
            // Returns the screen-on setting to the player's choice, because the spin loop may have
            // forced it on.
            _win.Game.Platform.GameView.KeepScreenOn = _gamerSettings.ScreenLockDuringAutospin;
            Canvas.RemoveChild(_intro);
            Canvas.RemoveChild(_ui.SceneObject);
            Canvas.RemoveChild(_sounds);
            if (_bonusPanelEnabled)
                _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            base.OnStop();
        }

        /// <summary>
        /// Disposes the loaded objects before _cmp, the content manager they were loaded from.
        /// </summary>
        protected override void OnDispose()
        {
            _bonusSpinSubscription.Dispose();
            _ui.Dispose();
            _intro.Dispose();
            _win.Dispose();
            _sounds.Dispose();
            _cmp.Dispose();
            base.OnDispose();
        }
    }
}
