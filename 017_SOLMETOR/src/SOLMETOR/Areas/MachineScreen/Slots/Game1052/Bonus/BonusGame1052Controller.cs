/*
 * Runs one wheel bonus round. At initialization it loads the bonus and sound scenes that match the
 * screen's aspect ratio. On start it runs an async sequence: trigger popup, server start call,
 * wheel appearance, server choice call while the wheel spins, win animation and a closing win
 * popup. Fields carry state between the steps: the start response supplies the wheel icons and the
 * bonus id for the choice call, and one sounds-logic instance serves every stage. Each stage
 * checks the stop token and ends the round with Complete(-1) on cancellation or a server error,
 * while a normal finish credits the win to the session balance and completes with it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VDS.Areas.MachineScreen.Components.Jackpots;
using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Components;
using Evtero.Content;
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

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052.Bonus
{
    /// <summary>
    /// OnInitialize must run before OnStart, because the UI and sounds logic it builds are used by
    /// every later step of the round.
    /// </summary>
    class BonusGame1052Controller : BonusGameControllerBase
    {
        /// <summary>
        /// When jackpots are enabled, a server amount exactly equal to MajorValue marks jackpot
        /// type 2 and one equal to MinorValue marks type 1.
        /// </summary>
        private const double MajorValue = 2000.0;
        private const double MinorValue = 1000.0;

        private const string BonusInitSoundName = "PreWheel";
        private const string BonusBackgroundSoundName = "WheelBackground";
        private const string BonusStartSoundName = "WheelStart";
        private const string BonusWinSoundName = "Win";

        private const string BonusPopupSoundName = "WinPopup";

        private const string WinPopupWinTextName = "WinText";

        /// <summary>
        /// Both popups are awaited in this order: the appear animation first, then the disappear
        /// one.
        /// </summary>
        private const string PopupAppearState = "play";
        private const string PopupDisappearState = "disappearance";

        // fields
        private readonly SuperTripleJewelsDeluxeJackpotComponent _jackpotComponent;
        private readonly BonusGameExecutableApi _api;

        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly BetManager _betManager;
        private readonly GameSession _gameSession;

        /// <summary>
        /// Assigned by MainBonusBody from the start call; ShowBonus reads its icons and StartBonus
        /// its bonusUniqueId, so both must run after that call.
        /// </summary>
        private CommonResponse _startResponse;

        private BonusSoundsLogic _soundsLogic;

        private ResourceHierarchyHolder _cmp;

        private BonusGame1052Ui _bonusUi;

        private SceneObject _rootSceneObject, _sounds;

        /// <summary>
        /// Passed to the start call when MainBonusBody runs, so it must be set before OnStart.
        /// </summary>
        public int BonusChoosenRoom { get; set; }

        public BonusGame1052Controller(CommandFactory commandFactory,
            RootEventAggregator rootEventAggregator,
            SuperTripleJewelsDeluxeJackpotComponent jackpotComponent,
            BonusGameExecutableApi api,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings,
            MachinesEventAggregator eventAggregator,
            BetManager betManager,
            GameSession gameSession)
            : base(commandFactory, rootEventAggregator)
        {
            _jackpotComponent = jackpotComponent;
            _api = api;
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _eventAggregator = eventAggregator;
            _betManager = betManager;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The "bonus" map supplies the wheel and sound scenes and "common/popups" the popups;
            // the holder is disposed in OnDispose.
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" in the asset name is replaced with the screen ratio's aspect string so that
            // the scene for the current layout is loaded; the popups use the same pattern.
            _rootSceneObject =
                _cmp.Map["bonus"]
                    .Load<SceneObject>(
                        "sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _sounds = _cmp.Map["bonus"].Load<SceneObject>("sceneSounds.object");


            _rootSceneObject.Initialize();
            _sounds.Initialize();


            // The UI shares this sounds logic, so sounds it starts are also stopped by StopAll in
            // OnStop and CloseBonus.
            _soundsLogic = new BonusSoundsLogic(_sounds);

            _bonusUi = new BonusGame1052Ui(_rootSceneObject, _soundsLogic, _betManager);
        }


        protected override void OnStart()
        {
            MainBonusBody();
        }

        protected override void OnStop()
        {
            // Removing the root scene here also covers a stop partway through the round, when
            // CloseBonus never reaches its own removal.
            _soundsLogic.StopAll();
            Canvas.RemoveChild(_rootSceneObject);

            base.OnStop();
        }

        protected override void OnDispose()
        {
            _cmp.Dispose();

            _rootSceneObject.Dispose();
            _sounds.Dispose();

            base.OnDispose();
        }

        /// <summary>
        /// Fire-and-forget from OnStart, so the round reports its end only through Complete: -1 on
        /// cancellation or error, otherwise the win value from CloseBonus.
        /// </summary>
        private async void MainBonusBody()
        {
            // A restored round skips the trigger popup and makes the start call with IsRestored
            // set to true.
            if (!IsRestored)
            {
                await ShowInitialPopup();

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }
            }

            _startResponse =
                await _api.Start(GameId, IsRestored, BonusChoosenRoom, ViewContext, StopToken);

            // A true result means the response carries an error, so the round ends with -1 before
            // any wheel is shown.
            if (await HandleException(_startResponse))
            {
                Complete(-1);
                return;
            }

            // The looping pre-wheel sound plays while the wheel appears; once ShowBonus returns it
            // is replaced by the start sound and the looping background sound.
            _soundsLogic.StartSound(BonusInitSoundName, true);

            await ShowBonus();

            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
                return;
            }

            _soundsLogic.StopSound(BonusInitSoundName);

            _soundsLogic.StartSound(BonusStartSoundName);
            _soundsLogic.StartSound(BonusBackgroundSoundName, true);

            var result = await StartBonus();

            // A null result means the choice call failed; after a cancellation StartBonus returns
            // (0, 0), which the token check catches here.
            if (StopToken.IsCancellationRequested || result == null)
            {
                Complete(-1);
                return;
            }

            await CloseBonus(result.Item1, result.Item2);

            // CloseBonus returns without completing when cancelled, so the -1 is reported here.
            if (StopToken.IsCancellationRequested)
                Complete(-1);
        }

        private async Task ShowInitialPopup()
        {
            // Declared outside the try so that finally can dispose it; the null check covers a
            // Load that throws before assignment.
            SceneObject popup = null;

            try
            {
                popup =
                    _cmp.Map["common/popups"].Load<SceneObject>(
                        "sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
                popup.Initialize();

                Canvas.AddChild(popup);

                _soundsLogic.StartSound(BonusPopupSoundName);

                await popup.WaitForAnimationComplete(PopupAppearState);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                await popup.WaitForAnimationComplete(PopupDisappearState);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                // Reached only when neither animation was cancelled.
                _soundsLogic.StopSound(BonusPopupSoundName);

                Canvas.RemoveChild(popup);
            }
            finally
            {
                popup?.Dispose();
            }
        }

        private async Task ShowBonus()
        {
            try
            {
                // The bottom panel stays disabled while the wheel appears and switches to the
                // bonus panel only after the appearance and a 500 ms pause.
                _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                Canvas.AddChild(_rootSceneObject);

                // The wheel is laid out from the start response icons, and then each jackpot's
                // current full prize is written onto it by jackpot id.
                _bonusUi.InitializeBonus(_jackpotComponent.IsJackpotsEnabled, _startResponse.icons.ToList());

                foreach (var jackpot in _jackpotComponent.Jackpots.Values)
                {
                    _bonusUi.SetJackpotValue(jackpot.JackpotInfo.id, jackpot.FullPrize);
                }

                await _bonusUi.WaitBonusAppearing();

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                // If a wait throws TaskCanceledException, the catch below ends the round with -1.
                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);

                _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
            }
            catch (TaskCanceledException)
            {
                Complete(-1);
            }
        }
        
        /// <summary>
        /// Spins the wheel while the choice request is in flight, then stops it on the server's
        /// userSelection. On error it returns null, on cancellation (0, 0), after calling Complete(-1).
        /// </summary>
        private async Task<Tuple<int, double>> StartBonus()
        {
            // Rotation starts before the choice request, so the wheel spins for as long as the
            // server takes to answer; StopRotating then lands it on result.userSelection.
            _bonusUi.StartRotating();

            try
            {
                var result =
                    await _api.Choose(GameId, _startResponse.bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);

                if (await HandleException(result))
                {
                    Complete(-1);
                    return null;
                }

                await _bonusUi.StopRotating(result.userSelection);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return new Tuple<int, double>(0, 0);
                }

                // With jackpots enabled, an amount of 2000 gives type 2 and 1000 gives type 1; any
                // other amount, or jackpots disabled, gives 0.
                var jackpotType =
                    !_jackpotComponent.IsJackpotsEnabled
                        ? 0
                        : result.amount == MajorValue
                            ? 2
                            : (result.amount == MinorValue ? 1 : 0);

                // A jackpot pays that jackpot's current FullPrize, looked up by type, instead of
                // the server's totalWin; for example, type 1 pays Jackpots[1].FullPrize, and type
                // 0 pays totalWin.
                var value = jackpotType > 0 ? _jackpotComponent.Jackpots[jackpotType].FullPrize : result.totalWin;

                _soundsLogic.StopSound(BonusBackgroundSoundName);
                _soundsLogic.StartSound(BonusWinSoundName);

                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);

                await _bonusUi.ShowWinAnimation();

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return new Tuple<int, double>(0, 0);
                }

                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);

                _soundsLogic.StopSound(BonusWinSoundName);

                // Item1 is the jackpot type and Item2 the value that CloseBonus credits and
                // completes with.
                return new Tuple<int, double>(jackpotType, value);
            }
            catch (TaskCanceledException)
            {
                Complete(-1);
                return new Tuple<int, double>(0, 0);
            }
        }

        private async Task CloseBonus(int jackpotType, double winValue)
        {
            // reset winning jackpot here
            _jackpotComponent.JackpotWon = false;
            // For a jackpot win the flag is raised and that jackpot is reset, after StartBonus has
            // already read its prize.
            if (jackpotType > 0)
            {
                _jackpotComponent.JackpotWon = true;
                _jackpotComponent.ResetJackpot(jackpotType);
            }

            _soundsLogic.StopAll();

            await ShowWinPopup(jackpotType, winValue);

            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            Canvas.RemoveChild(_rootSceneObject);
            // The win reaches the session balance and Complete only when the popup finished
            // without cancellation.
            _gameSession.Balance += winValue;
            Complete(winValue);
        }
        
        private async Task ShowWinPopup(int jackpotType, double result)
        {
            SceneObject popup = null;
            try
            {
                popup =
                    _cmp.Map["common/popups"].Load<SceneObject>(
                        "sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
                popup.Initialize();

                try
                {
                    // A jackpot win shows the jackpot component's own popup, so the loaded win
                    // popup is never added to the canvas in this branch, though the finally still
                    // calls RemoveChild on it.
                    if (jackpotType > 0)
                    {
                        await _jackpotComponent.ShowJackpotWinPopupFromBonus(jackpotType, result);
                    }
                    else
                    {
                        popup.FindById<TextRendererSceneObject>(WinPopupWinTextName).EditedLine.Text =
                            result.ToShortenedString();
                        Canvas.AddChild(popup);

                        _soundsLogic.StartSound(BonusPopupSoundName);
                        await popup.WaitForAnimationComplete(PopupAppearState);

                        if (StopToken.IsCancellationRequested)
                        {
                            // Throwing skips the remaining animation and the sound stop; the empty
                            // catch absorbs it, so the caller returns normally and checks
                            // StopToken itself.
                            throw new OperationCanceledException();
                        }

                        await popup.WaitForAnimationComplete(PopupDisappearState);

                        if (StopToken.IsCancellationRequested)
                        {
                            throw new OperationCanceledException();
                        }

                        _soundsLogic.StopSound(BonusPopupSoundName);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                finally
                {
                    // Runs on every path, including cancellation, so the popup leaves the canvas
                    // before the outer finally disposes it.
                    Canvas.RemoveChild(popup);
                }
            }
            finally
            {
                popup?.Dispose();
            }
        }
    }
}
