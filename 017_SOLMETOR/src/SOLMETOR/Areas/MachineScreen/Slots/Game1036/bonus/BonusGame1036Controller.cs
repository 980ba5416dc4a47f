/*
 * Runs a wheel bonus round: it calls the bonus API's Start, shows an intro popup, spins an outer
 * wheel whose stop sector comes from a Choose call, and in every room but the one-wheel room also
 * spins an inner wheel before paying out. OnInitialize loads the scenes and builds the UI. OnStart
 * runs StartBonusAction and calls Complete in its finally block, while OnStop and OnDispose detach
 * and release the scenes. The intro hand-off rests on a shared TaskCompletionSource.
 * HideIntroPopup, triggered by a bonus spin click or by a timer, resolves it, and WaitForStart
 * awaits it before the wheels are shown.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using SOLMETOR.Slots.Core;
using SF.Common.Controllers.Infra;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Controllers;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036.bonus
{
    internal class BonusGame1036Controller : BonusGameControllerBase
    {
        /// <summary>
        /// Room ids compared against BonusChoosenRoom. The one-wheel room ends after the outer
        /// wheel, and the full room also shows jackpot fields and can award a jackpot.
        /// </summary>
        private const int BonusOneWheelId = 2;
        private const int BonusTwoWheelsId = 3;
        private const int BonusFullId = 4;

        /// <summary>
        /// Outer-wheel sectors that, in the full room only, play the Major or Minor jackpot
        /// animation and pick the jackpot with id 2 or 1 from ProgressiveJackpots.
        /// </summary>
        private const int MajorSector = 0;
        private const int MinorSector = 11;

        /// <summary>
        /// Set before the bonus starts; it is sent to the Start call and selects the wheel mode,
        /// the appearance animation and the branches of StartBonusAction.
        /// </summary>
        public int BonusChoosenRoom { get; set; }
        /// <summary>
        /// In the full room this must contain ids 1 and 2 whenever the outer wheel lands on the
        /// Minor or Major sector, since First throws otherwise; that exception ends
        /// StartBonusAction and OnStart still calls Complete.
        /// </summary>
        public GameJackpotDto[] ProgressiveJackpots { get; set; }

        private readonly RubyGoldJackpotComponent _jackpotComponent;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly BonusGameExecutableApi _api;
        private readonly BetManager _betManager;
        private readonly GamerSettings _gamerSettings;
        private readonly GameSession _gameSession;

        /// <summary>
        /// Created lazily by whichever of HideIntroPopup or WaitForStart runs first, so both always
        /// use the same instance whatever the order.
        /// </summary>
        private TaskCompletionSource<bool> _startTcs;
        /// <summary>
        /// Kept in a field so OnDispose can stop it if the bonus ends before it fires.
        /// </summary>
        private GameTimer _timer;

        private BonusGame1036UI _ui;
        private ResourceHierarchyHolder _cmp;
        private SceneObject _intro;
        private SceneObject _win;
        private SceneObject _sounds;
        /// <summary>
        /// Held so CompleteBonusAnimation and OnDispose can stop the looping track.
        /// </summary>
        private SoundPlayerSceneObject _bonusLoopSound;
        private long _bonusUniqueId;


        public BonusGame1036Controller(CommandFactory commandFactory, RootEventAggregator rootEventAggregator,
            IGameContentProvider gameContentProvider, ScreenSettings screenSettings,
            MachinesEventAggregator eventAggregator, BonusGameExecutableApi api, BetManager betManager,
            GamerSettings gamerSettings, GameSession gameSession, RubyGoldJackpotComponent jackpotComponent)
            : base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _eventAggregator = eventAggregator;
            _api = api;
            _betManager = betManager;
            _gamerSettings = gamerSettings;
            _gameSession = gameSession;
            _jackpotComponent = jackpotComponent;
        }



        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Content managers for this game; disposed last in OnDispose, after the scenes loaded
            // from it.
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" in the file name is replaced with the current aspect string, so the bonus
            // scene made for this screen ratio is loaded; the UI wraps it and disposes it.
            var m = _cmp.Map["bonus"].Load<SceneObject>("sceneBonus@.object"
                .Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            m.Initialize();
            _intro =
                _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object"
                    .Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _win = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object"
                .Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _sounds = _cmp.Map["slot"].Load<SceneObject>("sceneSoundGame.object");

            // The wheel-stop sound and the total bet are handed to the UI, which plays the sound
            // and uses the bet for its own display.
            var stopSound = _sounds.FindById<SoundPlayerSceneObject>("WheelStop");
            _ui = new BonusGame1036UI(m, stopSound, _betManager.TotalBet);
        }

        /// <summary>
        /// Exceptions from StartBonusAction are swallowed, and the finally block calls Complete on
        /// every path, including early returns on cancellation or error responses.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                await StartBonusAction();
            }
            catch
            {
            }
            finally
            {
                Complete();
            }
        }

        protected override void OnStop()
        {
            // Restores the screen-on flag to the player's autospin setting, reached through the
            // win popup's game reference.
            _win.Game.Platform.GameView.KeepScreenOn = _gamerSettings.ScreenLockDuringAutospin;
            _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            Canvas.RemoveChild(_ui.SceneObject);
            Canvas.RemoveChild(_sounds);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            // Null-conditional because the loop sound and timer are only set partway through
            // StartBonusAction and may never exist.
            _bonusLoopSound?.Stop();
            _timer?.Stop();
            _ui.Dispose();
            _intro.Dispose();
            _win.Dispose();
            _sounds.Dispose();
            _cmp.Dispose();

            base.OnDispose();
        }

        private async Task ShowIntroPopup()
        {
            // Plays the intro sound, attaches the popup and completes once the "Modes" state
            // machine has handled "play".
            _sounds.FindById<SoundPlayerSceneObject>("BonusIntro").Play();
            Canvas.AddChild(_intro);
            await _intro.FindById<SceneObject>("Modes").PostStateMachineEventAsync("play");
        }

        private async Task HideIntroPopup()
        {
            // Can be reached twice, from the spin click and from the timer; TrySetResult ignores
            // the second completion, so WaitForStart resumes only once.
            _sounds.FindById<SoundPlayerSceneObject>("BonusIntro").Stop();
            _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
            await _intro.FindById<SceneObject>("Modes").PostStateMachineEventAsync("disappearance");
            Canvas.RemoveChild(_intro);
            _startTcs = _startTcs ?? new TaskCompletionSource<bool>();
            _startTcs.TrySetResult(true);
        }

        private Task WaitForStart()
        {
            _startTcs = _startTcs ?? new TaskCompletionSource<bool>();
            return _startTcs.Task;
        }

        private void InitializeBonus(CommonResponse start, bool jackpotsVisible)
        {
            // icons fill the outer wheel and additionalIcons the inner wheel for the chosen room;
            // jackpot fields and values appear only when jackpotsVisible is true.
            _ui.SetOuterWheelData(start.icons);
            _ui.SetInnerWheel(start.additionalIcons, BonusChoosenRoom);
            _ui.SetOuterWheelMode(BonusChoosenRoom, true);
            if (jackpotsVisible)
            {
                _ui.ShowJackpotFields(true);
                _ui.SetJackpotValues(ProgressiveJackpots);
            }
        }

        /// <summary>
        /// Each await is followed by a StopToken check so that a stopped controller leaves without
        /// touching further UI or API state.
        /// </summary>
        private async Task StartBonusAction()
        {
            bool popupWasInterruped;
            CommonResponse start;

            // start
            start = await _api.Start(GameId, IsRestored, BonusChoosenRoom, ViewContext, StopToken);
            if (StopToken.IsCancellationRequested) return;
            // A true result means an error response was handled, so the round ends here and
            // OnStart completes it.
            if (await HandleException(start)) return;

            // prepare scene
            Canvas.AddChild(_sounds);
            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);

            // bonus intro
            popupWasInterruped = false;
            // A bonus spin click during the intro marks it as interrupted and hides it at once;
            // the subscription is disposed once the start signal arrives.
            var dis = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, async (h, d) =>
            {
                popupWasInterruped = true;
                await HideIntroPopup();
            });
            await ShowIntroPopup();
            if (StopToken.IsCancellationRequested) return;
            
            // Only when the click did not already hide the popup is a 5000 ms GameTimer set up
            // whose Elapsed handler hides it.
            if (!popupWasInterruped)
            {
                _timer = new GameTimer(5000);
                _timer.Elapsed += async () => { await HideIntroPopup(); };
            }

            //show & initialize bonus scene
            Canvas.AddChild(_ui.SceneObject);
            // Waits for HideIntroPopup to resolve the shared completion source, from either the
            // click or the timer.
            await WaitForStart();
            if (StopToken.IsCancellationRequested) return;
            dis.Dispose();
            try
            {
                // Cancellation surfaces here as OperationCanceledException, which is caught to
                // return quietly.
                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // Jackpot fields are shown only in the full room.
            InitializeBonus(start, BonusChoosenRoom == BonusFullId);

            _bonusLoopSound = _sounds.FindById<SoundPlayerSceneObject>("BonusLoop");
            _bonusLoopSound.Loop = true;
            _bonusLoopSound.Play();
            await _ui.Appearance(BonusChoosenRoom, StopToken);
            if (StopToken.IsCancellationRequested) return;
            await GameTimer.Wait(1000, Canvas.FramePulse, StopToken);
            if (StopToken.IsCancellationRequested) return;

            // wheel start
            var wheelTask = _ui.StartOuterWheelAnimation();
            if (StopToken.IsCancellationRequested) return;
            _bonusUniqueId = start.bonusUniqueId;

            //choose
            var choose = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);
            if (StopToken.IsCancellationRequested) return;
            if (await HandleException(choose)) return;

            // The one-wheel room lands on userSelection, the others on icons[0]. For example,
            // icons {11, 3} in the full room stops the outer wheel on 11, the Minor sector, and
            // the inner wheel on 3.
            var outerIndex = BonusChoosenRoom == BonusOneWheelId ? choose.userSelection : choose.icons[0];

            // wheel stop
            _ui.StopWheelOuter(outerIndex);
            await wheelTask;
            if (StopToken.IsCancellationRequested) return;
            await GameTimer.Wait(1000, Canvas.FramePulse, StopToken);
            if (StopToken.IsCancellationRequested) return;

            // The one-wheel room pays totalWin straight away and skips the inner wheel.
            if (BonusChoosenRoom == BonusOneWheelId)
            {
                _eventAggregator.SetResumedWinAmount.OnNext(choose.totalWin);
                await CompleteBonusAnimation(choose.totalWin);
                return;
            }

            // Shows an interim win of bet times values[0] before the inner wheel spins; a bet of 2
            // with values[0] = 5 shows 10.
            if (choose.values != null && choose.values.Length != 0)
            {
                double sum = _betManager.CurrentBet.Value * choose.values[0];
                _eventAggregator.SetResumedWinAmount.OnNext(sum);
            }

            // jackpot
            if (BonusChoosenRoom == BonusFullId)
            {
                if (outerIndex == MajorSector)
                {
                    await _ui.ActivateJackpot("Major");
                    if (StopToken.IsCancellationRequested)
                        return;
                }
                else if (outerIndex == MinorSector)
                {
                    await _ui.ActivateJackpot("Minor");
                    if (StopToken.IsCancellationRequested)
                        return;
                }
            }

            // wheel 2 prepare
            await _ui.SecondWheelPrepare(StopToken);
            if (StopToken.IsCancellationRequested)
                return;

            var wheelInnerTask = _ui.StartInnerWheelAnimation();

            // icons[1] is the inner wheel's stop sector; the animation is started before the stop
            // target is set.
            int innerIndex = choose.icons[1];
            _ui.StopWheelInner(innerIndex);
            await wheelInnerTask;
            if (StopToken.IsCancellationRequested)
                return;
            GameJackpotDto jackpotMessage = null;
            // A jackpot is paid only in the full room when the outer wheel stopped on the Major
            // (id 2) or Minor (id 1) sector.
            if (BonusChoosenRoom == BonusFullId)
            {
                if (outerIndex == MajorSector)
                    jackpotMessage = ProgressiveJackpots.First(value => value.id == 2);
                else if (outerIndex == MinorSector)
                    jackpotMessage = ProgressiveJackpots.First(value => value.id == 1);
            }

            _eventAggregator.SetResumedWinAmount.OnNext(choose.totalWin);
            if (jackpotMessage != null)
            {
                // values[1] is passed to the UI as the position on the jackpot multiplier, which
                // stays on screen for 5000 ms before the payout.
                int chosenPosition = choose.values[1];
                _ui.SetJackpotMultiplier(jackpotMessage, chosenPosition);
                await GameTimer.Wait(5000, Canvas.FramePulse, StopToken);
                if (StopToken.IsCancellationRequested)
                    return;
                await CompleteBonusAnimation(choose.totalWin, jackpotMessage.id);
            }
            else
            {
                await GameTimer.Wait(1000, Canvas.FramePulse, StopToken);
                if (StopToken.IsCancellationRequested)
                    return;
                await CompleteBonusAnimation(choose.totalWin);
            }
        }

        /// <summary>
        /// jackpotMode of -1 means an ordinary win popup; any other value is the jackpot id passed
        /// to the jackpot component's popup.
        /// </summary>
        private async Task CompleteBonusAnimation(double totalWin, int jackpotMode = -1)
        {
            await _ui.Disappearance();
            if (StopToken.IsCancellationRequested)
                return;

            // Clears the jackpot values and stops the loop sound once the wheels have gone.
            _ui.SetJackpotValues(null);
            _bonusLoopSound.Stop();

            if (jackpotMode == -1)
            {
                _jackpotComponent.JackpotWon = false;
                await ShowWinPopup(totalWin);
                if (StopToken.IsCancellationRequested)
                    return;
            }
            else
            {
                _jackpotComponent.JackpotWon = true;
                await _jackpotComponent.ShowJackpotPopupFromBonus(totalWin, jackpotMode);
                if (StopToken.IsCancellationRequested)
                    return;
            }

            _ui.ShowJackpotFields(false);

            // Credits totalWin to the session balance, then completes with that amount; OnStart's
            // own Complete call follows in its finally block.
            _gameSession.Balance += totalWin;
            Complete(totalWin);
        }

        private async Task ShowWinPopup(double totalWin)
        {
            _sounds.FindById<SoundPlayerSceneObject>("BonusOutro").Play();
            ((TextRendererSceneObject)_win.FindById<BitmapTextSceneObject>("WinText")).Text = totalWin.ToShortenedString(6);
            Canvas.AddChild(_win);
            var win = _win.FindById<SceneObject>("Modes");
            await win.PostStateMachineEventAsync("play");
            // Holds the win popup for 4000 ms, then plays its disappearance and detaches it.
            await GameTimer.Wait(4000, Canvas.FramePulse, StopToken);
            await win.PostStateMachineEventAsync("disappearance");
            Canvas.RemoveChild(_win);
        }
    }
}
