/*
 * Runs a wheel bonus round as one async sequence started from OnStart. OnInitialize loads the
 * bonus scene, the intro and win popups and the sound scene, and builds the wheel UI. The player's
 * bonus spin click hides the intro and releases the sequence, which calls the server Start, stops
 * the wheel center on the number of levels left, and then plays each remaining level: it calls
 * Choose, stops the wheel on the result and adds the level's multiplier to a running total sent
 * through the event aggregator. The last response's total win is shown in a popup and added to the
 * session balance. OnStop and OnDispose detach and release what the sequence and OnInitialize set
 * up.
 */
namespace SOLMETOR.Slots.Game1030.Bonus
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using Evtero;
    using Evtero.Components;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using SF.Common.Resources;
    using SF.Common.Screen;
    using SF.Common.Utils;
    using BRITEVEX.Machines;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Settings;
    using BRITEVEX.Shared.Utils;
    using Core;

    public class BonusGame1030Controller : BonusGameControllerBase
    {
        #region vars

        private readonly BRITEVEX.Shared.Common.IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;
        private readonly BetManager _betManager;
        private readonly GamerSettings _gamerSettings;

        private BonusGame1018UI _ui;
        private ResourceHierarchyHolder _cmp;

        /// <summary>
        /// Id from the Start response, passed to every Choose call.
        /// </summary>
        private long _bonusUniqueId;
        /// <summary>
        /// Number of levels, taken from bonusMaxLevel in SetBonusData.
        /// </summary>
        private int _spinsCount;

        private TaskCompletionSource<bool> _spinTcs;
        /// <summary>
        /// Created by WaitForStart and completed at the end of HideIntroPopup.
        /// </summary>
        private TaskCompletionSource<bool> _startTcs;
        /// <summary>
        /// Created by WaitForStop and completed from the timer's Elapsed handler.
        /// </summary>
        private TaskCompletionSource<bool> _stopTcs;

        /// <summary>
        /// Repeating 2000 ms timer whose Elapsed handler stops it and completes _stopTcs.
        /// </summary>
        private GameTimer _timer;
        private IDisposable _bonusSpinSubscription;

        /// <summary>
        /// First level still to play, taken from bonusLevel; it is nonzero when a round is resumed.
        /// </summary>
        private int _spinsIndex;

        private SceneObject _intro;
        private SceneObject _win;
        private SceneObject _sounds;

        private SoundPlayerSceneObject _bonusLoopSound;

        /// <summary>
        /// Set only after the wheel center stops, so OnStop sends DisableBonusBottomPanel only from
        /// that point on.
        /// </summary>
        private bool _bonusPanelEnabled;
        /// <summary>
        /// Running sum of per-level multipliers; multiplied by TotalBet to give the win amount that
        /// is published.
        /// </summary>
        private int _winMultiplier;

        #endregion

        public BonusGame1030Controller(CommandFactory commandFactory,
                                       BRITEVEX.Shared.Common.IGameContentProvider gameContentProvider,
                                       ScreenSettings screenSettings,
                                       BonusGameExecutableApi api,
                                       MachinesEventAggregator eventAggregator,
                                       GameSession gameSession,
                                       BetManager betManager,
                                       GamerSettings gamerSettings,
                                       RootEventAggregator rootEventAggregator)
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

        #region init       
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Content managers for this game, disposed in OnDispose.
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The @ in the file name is replaced with the screen ratio's aspect string, so each
            // ratio loads its own scene variant.
            var bonusScene = _cmp.Map["bonus"].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            bonusScene.Initialize();

            _intro = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _win = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _sounds = _cmp.Map["slot"].Load<SceneObject>("sceneSoundGame.object");

            _ui = new BonusGame1018UI(bonusScene, _sounds.FindById<SoundPlayerSceneObject>("WheelStop"));
            _ui.SpinStarted += () => { };
            _ui.SectorChanged += () => { };
            _ui.SpinStoped += () => { };
            // Shows levels left, e.g. 5 levels with index 2 gives 3.
            _ui.WheelCenterSpinStoped += () =>
            {
                _ui.SetRemainingNumber(_spinsCount - _spinsIndex);
            };
        }
        #endregion

        #region actions

        private async Task StartBonusAction()
        {
            Canvas.AddChild(_sounds);
            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
            // The click handler is subscribed before the intro is shown and disposed once start is
            // released, so later BonusSpinClicked events do not run HideIntroPopup again.
            var subscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, async (h, d) =>
            {
                await HideIntroPopup();
            });

            await ShowIntroPopup();

            if (StopToken.IsCancellationRequested) return;
            Canvas.AddChild(_ui.SceneObject);
            await WaitForStart();

            subscription.Dispose();

            _bonusLoopSound = _sounds.FindById<SoundPlayerSceneObject>("BonusLoop");
            _bonusLoopSound.Loop = true;
            _bonusLoopSound.Play();

            // IsRestored is passed through, so the server can report progress from an interrupted
            // round.
            var res = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            // If HandleException returns true, the sequence ends here and only the finally block
            // in OnStart runs.
            if (await HandleException(res)) return;

            await GameTimer.Wait(3000, Canvas.FramePulse, StopToken);
            // The wheel center animation task is kept and awaited only after the stop signal.
            var wheelCenterTask = _ui.StartWheelCenterAnimation();
            _bonusUniqueId = res.bonusUniqueId;
            if (StopToken.IsCancellationRequested) return;
            SetBonusData(res);

            _timer = new GameTimer(2000f, GameTimer.TimerMode.Repeat);
            _timer.Elapsed += () =>
            {
                _timer.Stop();
                _stopTcs.TrySetResult(true);
            };
            // Stops the wheel center on the levels left, e.g. max level 5 and level 2 gives 3.
            _ui.StopWheelCenter(res.bonusMaxLevel - res.bonusLevel);
            await WaitForStop();

            await wheelCenterTask;
            _timer.Stop();
            _bonusPanelEnabled = true;

            // On a resumed round with progress, the multiplier is rebuilt from earlier choices,
            // e.g. choices 10 and 20 with multiplayer 5 give 30/5 = 6.
            if (IsRestored && res.bonusLevel != 0)
            {
                _winMultiplier = res.userChoices.Sum()/res.multiplayer;
                _eventAggregator.SetResumedWinAmount.OnNext(_winMultiplier*_betManager.TotalBet);
                _ui.SetRemainingNumber(_spinsCount - res.bonusLevel);
                _ui.SetTotalWinNumber(_winMultiplier);
            }

            double totalBonusWin = 0;

            await GameTimer.Wait(500, Canvas.FramePulse, StopToken);
            _win.Game.Platform.GameView.KeepScreenOn = true;
            // Plays levels _spinsIndex through _spinsCount - 1; before each spin the display shows
            // the levels left after it, e.g. count 5 and index 0 shows 4.
            for (var spinIndex = _spinsIndex; spinIndex < _spinsCount; spinIndex++)
            {
                _ui.SetRemainingNumber(_spinsCount - spinIndex-1);
                var spinTask = _ui.StartSpinAnimation();
                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);
                var c = await _api.Choose(GameId, _bonusUniqueId, IsRestored, spinIndex, null, ViewContext, StopToken);

                // The 2500 ms wait starts only after Choose returns, so the wheel keeps spinning
                // at least that long before it stops on the result.
                var timeElapsed = GameTimer.Wait(2500, _ui.SceneObject.FramePulse, StopToken);

                if (await HandleException(c))
                {
                    // On an error the screen-on flag goes back to the autospin lock setting before
                    // leaving.
                    _win.Game.Platform.GameView.KeepScreenOn = _gamerSettings.ScreenLockDuringAutospin;
                    return;
                }

                await timeElapsed;
                _ui.Stop(c, res.icons);

                await spinTask;

                if (StopToken.IsCancellationRequested)
                {
                    return;
                }

                await _ui.StartWheelBlink();

                // Divides the icon value at the selected index by the response's multiplayer, e.g.
                // icon 20 with multiplayer 5 adds 4.
                var multiplier = res.icons[c.userSelection]/c.multiplayer;
                _winMultiplier += multiplier;
                _ui.SetTotalWinNumber(_winMultiplier);
                _eventAggregator.SetResumedWinAmount.OnNext(_winMultiplier*_betManager.TotalBet);

                // Holds the server's totalWin from the latest response, not a local sum.
                totalBonusWin = c.totalWin;
            }

            await GameTimer.Wait(1500, Canvas.FramePulse, StopToken);

            _bonusLoopSound.Stop();
            await ShowWinPopup(totalBonusWin);
            // The balance is credited only after the win popup finishes.
            _gameSession.Balance += totalBonusWin;

            Complete(totalBonusWin);
        }

        /// <summary>
        /// Plays the outro sound, writes the formatted win, then runs the popup's Modes state
        /// machine through "play", a 2000 ms hold and "disappearance" before removing it.
        /// </summary>
        private async Task ShowWinPopup(double totalWin)
        {
            _sounds.FindById<SoundPlayerSceneObject>("BonusOutro").Play();
            _win.FindById<BitmapTextSceneObject>("WinText").Text = totalWin.ToShortenedString(6, "#,0", true);
            Canvas.AddChild(_win);
            var modes = _win.FindById<SceneObject>("Modes");

            await modes.PostStateMachineEventAsync("play");
            await Evtero.GameTimer.Wait(2000, Canvas.FramePulse, StopToken);
            await modes.PostStateMachineEventAsync("disappearance");

            Canvas.RemoveChild(_win);
        }

        private async Task ShowIntroPopup()
        {
            var soundIntro = _sounds.FindById<SoundPlayerSceneObject>("BonusIntro");
            // The looping intro sound keeps playing until HideIntroPopup stops it.
            soundIntro.Loop = true;
            soundIntro.Play();

            Canvas.AddChild(_intro);
            var modes = _intro.FindById<SceneObject>("Modes");
            await modes.PostStateMachineEventAsync("play");
        }

        /// <summary>
        /// Disables the bottom panel, removes the intro, waits for the wheel UI to appear, then
        /// completes _startTcs, which releases WaitForStart in StartBonusAction.
        /// </summary>
        private async Task HideIntroPopup()
        {
            var soundIntro = _sounds.FindById<SoundPlayerSceneObject>("BonusIntro");
            soundIntro.Stop();

            _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);

            var modes = _intro.FindById<SceneObject>("Modes");
            await modes.PostStateMachineEventAsync("disappearance");
            Canvas.RemoveChild(_intro);

            await _ui.Appearance();
            _startTcs.TrySetResult(true);
        }

        /// <summary>
        /// A new source is created on each call, so the awaited task is the one that HideIntroPopup
        /// completes next.
        /// </summary>
        private Task WaitForStart()
        {
            _startTcs = new TaskCompletionSource<bool>();
            return _startTcs.Task;
        }

        private Task WaitForStop()
        {
            _stopTcs = new TaskCompletionSource<bool>();
            return _stopTcs.Task;
        }
        #endregion

        private void SetBonusData(BRITEVEX.Shared.API.Model.GameNRE.CommonResponse start)
        {
            _spinsCount = start.bonusMaxLevel;
            _spinsIndex = start.bonusLevel;
        }

        /// <summary>
        /// OperationCanceledException is swallowed and other exceptions are not caught; the finally
        /// block calls Complete(-1d) once StartBonusAction ends, whatever the path.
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

        /// <summary>
        /// Restores the screen-on flag to the autospin lock setting, since the spin loop sets it to
        /// true.
        /// </summary>
        protected override void OnStop()
        {
            _win.Game.Platform.GameView.KeepScreenOn = _gamerSettings.ScreenLockDuringAutospin;

            Canvas.RemoveChild(_ui.SceneObject);
            Canvas.RemoveChild(_sounds);

            if (_bonusPanelEnabled)
            {
                _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            }

            base.OnStop();
        }

        /// <summary>
        /// The loop sound and timer use null checks because they are only created partway through
        /// StartBonusAction, while the UI, popups, sounds and content come from OnInitialize.
        /// </summary>
        protected override void OnDispose()
        {
            _bonusLoopSound?.Stop();
            _timer?.Stop();
            _bonusSpinSubscription?.Dispose();

            _ui.Dispose();
            _intro.Dispose();
            _win.Dispose();
            _sounds.Dispose();

            _cmp.Dispose();

            base.OnDispose();
        }
    }
}
