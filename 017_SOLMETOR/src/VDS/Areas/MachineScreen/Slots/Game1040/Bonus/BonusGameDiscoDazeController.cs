/*
 * Runs a wheel bonus round from its server start call to crediting the win. OnInitialize loads the
 * bonus and sound scenes, and OnStart launches MainBonusBody, which runs these steps in order: the
 * server start call, the trigger popup that reveals the spin count, the wheel scene, one server
 * Choose call per spin, and the win popup. The steps share state through fields: ShowInitialPopup
 * fills _spinsCount and _bonusUniqueId, RestoreBonus or the spin loop builds _curSpin,
 * _bonusResult and the reset flags, and CloseBonus and ShowWinPopup read them at the end.
 * StopToken is checked after each awaited step, and cancellation completes the round with -1.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using SOLMETOR.Slots.Core;

using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Scene.V2;

using Newtonsoft.Json;

using Nito.AsyncEx;

using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;


using VDS.Areas.MachineScreen.Components.Jackpots;

using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Settings;

namespace VDS.Areas.MachineScreen.Slots.Game1040.Bonus
{
    internal class BonusGameDiscoDazeController : BonusGameControllerBase
    {
        private const string BonusIntroSoundName = "BonusIntro";
        private const string BonusOutroSoundName = "BonusOutro";
        private const string BonusBackgroundSoundName = "BonusLoop";
        /// <summary>
        /// The placeholder takes the sound id chosen per spin: 1 for an ordinary sector, 2 for a
        /// minor jackpot hit and 3 for a major one, giving e.g. "WheelHitSfx2".
        /// </summary>
        private const string WheelStopName = "WheelHitSfx{0}";
        private const string WinValueTextName = "WinText";

        private const string BonusTriggerName = "BonusTrigger";

        private const string StartState = "start";
        private const string AnimState = "anim";
        private const string DisappearanceState = "disappearance";
        private const string AppearanceState = "appearance";
        private const string GameState = "game";

        private const string DimmedState = "dimmed";
        private const string PlayState = "play";

        /// <summary>
        /// Indexed by _spinsCount - 1, so the start response's bonusMaxLevel must be 1 to 4; a
        /// value of 2 plays "two_spins", and 0 or 5 would index outside the array and throw.
        /// </summary>
        private static readonly string[] SpinsCountsStates = new[]
        {
            "one_spin", "two_spins", "three_spins", "four_spins",
        };

        private const string ResultPopupTitleName = "TitleResultPopUp";
        private const string ResultPopupMajorType = "major";
        private const string ResultPopupMinorType = "minor";
        private const string ResultPopupCongrType = "congratulations";

        /// <summary>
        /// Sector numbers compared against the server's userSelection and the restored history; a
        /// hit counts as a jackpot only when _jackpotComponent.JackpotType enables that jackpot.
        /// </summary>
        private const int MajorSector = 11;
        private const int MinorSector = 0;

        private readonly BonusJackpotComponent _jackpotComponent;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly BonusGameExecutableApi _api;
        private readonly BetManager _betManager;
        private readonly GamerSettings _gamerSettings;
        private readonly GameSession _gameSession;
        
        protected BonusGame1040Ui BonusUi { get; set; }
        protected SceneObject RootSceneObject { get; set; }
        protected BonusSoundsLogic SoundsLogic { get; set; }

        private SceneObject _sounds;
        private SceneObject _initialpopup;
        private SceneObject _endPopup;

        private ResourceHierarchyHolder _cmp;

        public int BonusChoosenRoom { get; set; }
        /// <summary>
        /// Entry id 1 is read as the minor prize and id 2 as the major prize; ResetJackpotPrize
        /// sets those prizes to zero during the round.
        /// </summary>
        public GameJackpotDto[] ProgressiveJackpots { get; set; }

        private CommonResponse _startResponse;
        private long _bonusUniqueId;
        /// <summary>
        /// _spinsCount comes from bonusMaxLevel; _curSpin is the index of the next spin to play,
        /// and RestoreBonus moves it past the spins already in the history.
        /// </summary>
        private int _spinsCount;
        private int _curSpin;
        /// <summary>
        /// Total win in credits: each spin adds levelAmount times the current bet, plus any jackpot
        /// prize; CloseBonus adds it to the balance.
        /// </summary>
        private double _bonusResult;

        /// <summary>
        /// Set when a minor or major jackpot sector is hit, live or in the restored history;
        /// CloseBonus resets those jackpots and ShowWinPopup picks its title from them, with major
        /// taking priority.
        /// </summary>
        private bool _minorReseted;
        private bool _majorReseted;

        public BonusGameDiscoDazeController(
            CommandFactory commandFactory,
            RootEventAggregator rootEventAggregator,
            BonusJackpotComponent jackpotComponent,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings,
            MachinesEventAggregator eventAggregator,
            BonusGameExecutableApi api,
            BetManager betManager,
            GamerSettings gamerSettings,
            GameSession gameSession)
            : base(commandFactory, rootEventAggregator)
        {
            _jackpotComponent = jackpotComponent;
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _eventAggregator = eventAggregator;
            _api = api;
            _betManager = betManager;
            _gamerSettings = gamerSettings;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The content managers for this game are kept in _cmp, which popups load from later
            // and OnDispose disposes.
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" in the resource name is replaced by the screen ratio's aspect string, so the
            // layout that matches the current screen is loaded.
            RootSceneObject = _cmp.Map["bonus"].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _sounds = _cmp.Map["bonus"].Load<SceneObject>("sceneSoundGame.object");
            RootSceneObject.Initialize();
            _sounds.Initialize();

            BonusUi = new BonusGame1040Ui(RootSceneObject, 22);
            BonusUi.Initialize();

            SoundsLogic = new BonusSoundsLogic(_sounds);

            // Spin state starts empty; RestoreBonus may later advance it from the server history.
            _spinsCount = 0;
            _curSpin = 0;
            _bonusUniqueId = 0;
            _majorReseted = false;
            _minorReseted = false;
        }

        protected override void OnStart()
        {
            MainBonusBody();
        }

        protected override void OnStop()
        {
            SoundsLogic.StopAll();
            // Only detaches the scene; the scene objects are disposed in OnDispose.
            Canvas.RemoveChild(RootSceneObject, ComponentRemoveMode.None);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _cmp.Dispose();
            BonusUi.Dispose();
            RootSceneObject.Dispose();
            _sounds.Dispose();
            base.OnDispose();
        }

        /// <summary>
        /// OnStart does not wait for this method, so the round's outcome reaches the caller only
        /// through Complete.
        /// </summary>
        private async void MainBonusBody()
        {
            _startResponse = await _api.Start(GameId, IsRestored, BonusChoosenRoom, ViewContext, StopToken);

            // Completes with -1 when the start call failed or the round was cancelled.
            if (await HandleException(_startResponse) || StopToken.IsCancellationRequested)
            {
                Complete(-1);
                return;
            }

            // The background loop is started from the intro sound's callback, so it follows the
            // intro.
            SoundsLogic.StartSound(BonusIntroSoundName, false, true, () => SoundsLogic.StartSound(BonusBackgroundSoundName, true, true));

            await ShowInitialPopup(IsRestored);
            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
                return;
            }

            await ShowBonus(IsRestored);
            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
                return;
            }

            await ShowAllSpins();
            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
                return;
            }

            await CloseBonus(_bonusResult);
            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
            }
        }

        /// <summary>
        /// Every wait ends by throwing OperationCanceledException when StopToken is cancelled; the
        /// exception is swallowed, and the finally block removes and disposes the popup on every
        /// path.
        /// </summary>
        private async Task ShowInitialPopup(bool isRestored)
        {
            var triggeredPopup = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString())); ;
            triggeredPopup.Initialize();
            var bonusTrigger = triggeredPopup.FindById<SceneObject>(BonusTriggerName);

            Canvas.AddChild(triggeredPopup);

            try
            {
                await triggeredPopup.WaitForAnimationComplete(PlayState);

                await GameTimer.Wait(1000, Canvas.FramePulse);   // small timeout before wheel move
                if (StopToken.IsCancellationRequested)
                    throw new OperationCanceledException();

                await bonusTrigger.WaitForAnimationComplete(StartState);
                if (StopToken.IsCancellationRequested)
                    throw new OperationCanceledException();

                // The popup must be stored in _initialpopup before UpdateCycle is attached,
                // because the handler reads it each frame; for 500 ms the handler keeps restarting
                // the anim state, then it is detached and the field cleared.
                bonusTrigger.PostStateMachineEvent(AnimState);
                _initialpopup = triggeredPopup;
                triggeredPopup.FramePulse.FramePulsate += UpdateCycle;
                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);
                triggeredPopup.FramePulse.FramePulsate -= UpdateCycle;
                _initialpopup = null;

                // The spin count and round id become known only here, and ShowBonus and
                // ShowAllSpins depend on them.
                _spinsCount = _startResponse.bonusMaxLevel;
                _bonusUniqueId = _startResponse.bonusUniqueId;

                await WaitUntilAnimationDone(bonusTrigger, AnimState);
                if (StopToken.IsCancellationRequested)
                    throw new OperationCanceledException();

                bonusTrigger.PostStateMachineEvent(DimmedState);
                // Shows the spin-count animation matching the number of spins won.
                await bonusTrigger.WaitForAnimationComplete(SpinsCountsStates[_spinsCount - 1]);
                await GameTimer.Wait(1000, Canvas.FramePulse);   // small timeout before wheel move
                if (StopToken.IsCancellationRequested)
                    throw new OperationCanceledException();


                await triggeredPopup.WaitForAnimationComplete(DisappearanceState);
                if (StopToken.IsCancellationRequested)
                    throw new OperationCanceledException();
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                Canvas.RemoveChild(triggeredPopup);
                triggeredPopup.Dispose();
            }
        }

        private async Task ShowBonus(bool isRestored)
        {
            Canvas.AddChild(RootSceneObject);
            await RootSceneObject.WaitForAnimationComplete(isRestored ? GameState : AppearanceState);
            
            if (StopToken.IsCancellationRequested)
                return;

            // JackpotType works as a level: below 2 the major jackpot is hidden, below 1 the minor
            // one too. For example, 1 keeps only the minor jackpot.
            if (_jackpotComponent.JackpotType < 2)
            {
                BonusUi.EnableMajor(false);
            }
            if (_jackpotComponent.JackpotType < 1)
            {
                BonusUi.EnableMinor(false);
            }
            BonusUi.SetJackpotValues(ProgressiveJackpots, _betManager.TotalBet);
            // A single-spin bonus shows indicator 4 from the start, the same value the spin loop
            // uses for it.
            BonusUi.SetCurrentSpin(_spinsCount == 1 ? 4 : 0);

            if (isRestored)
            {
                RestoreBonus(_startResponse);
            }
        }

        /// <summary>
        /// Rebuilds the wheel state from the server history of landed sectors; with no history
        /// there is nothing to resume and spins start from zero.
        /// </summary>
        private void RestoreBonus(CommonResponse startResponse)
        {
            var history = startResponse.additionalIcons;
            if (history == null || history.Length == 0)
            {
                return;
            }

            // The loop in ShowAllSpins resumes at this index, so spins already played are not
            // requested again.
            _curSpin = history.Length;
            // Restarts the total from the server's amount in bet units, plus any JACKPOT extra;
            // amount 5 at bet 2 with JACKPOT 100 gives 110. Later spins add to this with +=.
            _bonusResult = startResponse.amount * _betManager.CurrentBet.Value;
            if (startResponse.additionalValues != null && startResponse.additionalValues.ContainsKey("JACKPOT"))
            {
                _bonusResult += (double)startResponse.additionalValues["JACKPOT"];
            }

            // The wheel is forced onto the last landed sector, and the indicator shows the last
            // completed spin.
            var sector = (long)history[history.Length - 1];
            _eventAggregator.SetForcedWinAmount.OnNext(_bonusResult);
            BonusUi.ForceSetSector((int)sector);
            BonusUi.SetCurrentSpin(_curSpin - 1);
            BonusUi.ShowWinAnimation();

            // Every history entry is scanned, so a jackpot hit on any earlier spin still sets its
            // reset flag.
            foreach (var record in history)
            {
                if ((long)record == MinorSector)
                {
                    _minorReseted = true;
                }
                if ((long)record == MajorSector)
                {
                    _majorReseted = true;
                }
            }
        }

        /// <summary>
        /// Each iteration plays one spin: it hides the previous win animation, starts the wheel,
        /// asks the server for the sector, adds the win, stops on that sector, plays the hit sound,
        /// then zeroes any jackpot that was won. A failed Choose call leaves the loop early.
        /// </summary>
        private async Task ShowAllSpins()
        {
            await GameTimer.Wait(1500, Canvas.FramePulse);   // pause for preudo wheel near top

            while (_curSpin < _spinsCount)
            {
                if (_curSpin > 0)
                {
                    await BonusUi.WaitHideWinAnimation();
                    if (StopToken.IsCancellationRequested)
                        return;
                }

                // Indicator value: a single-spin bonus always shows 4, the last of several spins
                // shows 3, and others show their index. With 3 spins this gives 0, 1, 3.
                var spins = _curSpin;
                if (_spinsCount == 1)
                {
                    spins = 4;
                }
                else if (_curSpin + 1 == _spinsCount)
                {
                    spins = 3;
                }

                BonusUi.SetCurrentSpin(spins);
                BonusUi.StartRotating();

                CommonResponse chooseResponse = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 1, null, ViewContext, StopToken);

                if (await HandleException(chooseResponse))
                {
                    return;
                }

                var userSelection = chooseResponse.userSelection;

                // levelAmount is in units of the current bet: 3 at a bet of 2 adds 6.
                _bonusResult += chooseResponse.levelAmount * _betManager.CurrentBet.Value;

                await BonusUi.StopRotating(userSelection);
                if (StopToken.IsCancellationRequested)
                    return;

                int soundWinId = 1;
                if (userSelection == MinorSector && _jackpotComponent.JackpotType > 0)
                {
                    // The prize is added here, before ResetJackpotPrize sets it to zero later in
                    // the iteration; in the other order the jackpot would add nothing.
                    _bonusResult += ProgressiveJackpots.FirstOrDefault(jackpot => jackpot.id == 1).prize;
                    soundWinId = 2;
                    _minorReseted = true;
                }
                else if (userSelection == MajorSector && _jackpotComponent.JackpotType > 1)
                {
                    _bonusResult += ProgressiveJackpots.FirstOrDefault(jackpot => jackpot.id == 2).prize;
                    soundWinId = 3;
                    _majorReseted = true;
                }

                // needs to update sent overall amount to screes 
                _eventAggregator.SetResumedWinAmount.OnNext(_bonusResult);

                BonusUi.ShowWinAnimation();

                // The hit sound's callback completes this task. If StartSound returns false, the
                // wait is skipped and the loop goes on to the pause.
                var taskSource = new TaskCompletionSource<bool>();
                if (SoundsLogic.StartSound(string.Format(WheelStopName, soundWinId), false, true, () => taskSource.SetResult(true)))
                {
                    await taskSource.Task;

                    if (StopToken.IsCancellationRequested)
                    {
                        Complete(-1);
                        return;
                    }
                }

                await GameTimer.Wait(1000, Canvas.FramePulse);
                // The shown jackpot value is zeroed only after the hit sound and a one-second
                // pause.
                if (userSelection == MinorSector && _jackpotComponent.JackpotType > 0)
                {
                    ResetJackpotPrize(1);
                }
                else if (userSelection == MajorSector && _jackpotComponent.JackpotType > 1)
                {
                    ResetJackpotPrize(2);
                }

                _curSpin++;
            }
        }

        private void ResetJackpotPrize(int jackpotId)
        {
            // First throws if no entry has that id. After the prize is set to zero, the jackpot
            // display is redrawn with the total bet.
            var jackpot = ProgressiveJackpots.First(value => value.id == jackpotId);
            jackpot.prize = 0d;

            BonusUi.SetJackpotValues(ProgressiveJackpots, _betManager.TotalBet);
        }

        private async Task CloseBonus(double result)
        {
            // JackpotWon is cleared first and set again only when a jackpot sector was hit during
            // this round.
            _jackpotComponent.JackpotWon = false;
            if (_minorReseted)
            {
                _jackpotComponent.ResetJackpot(1);
                _jackpotComponent.JackpotWon = true;
            }
            if (_majorReseted)
            {
                _jackpotComponent.ResetJackpot(2);
                _jackpotComponent.JackpotWon = true;
            }
            SoundsLogic.StopAll();

            // If the round is cancelled while the popup shows, the scene stays on the canvas, the
            // balance is not credited and Complete is not called here.
            await ShowWinPopup(result);
            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            Canvas.RemoveChild(RootSceneObject);
            _gameSession.Balance += result;

            Complete(result);
        }
        
        private void UpdateCycle(float time)
        {
            // Frame handler: once the anim state's enter action is done, posting dimmed and then
            // anim restarts it, so the animation loops while the handler is attached.
            var bonusWin = _initialpopup.FindById<SceneObject>(BonusTriggerName);
            var aiAction = (AbstractState)bonusWin.StateMachine.FindStateById(AnimState);
            if (aiAction.EnterAction.IsDone)
            {
                bonusWin.PostStateMachineEvent(DimmedState);
                bonusWin.PostStateMachineEvent(AnimState);
            }
        }

        private async Task ShowWinPopup(double result)
        {
            var popUp = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            popUp.Initialize();

            try
            {
                // Major outranks minor: with both flags set, 9 is passed, and -1 means no jackpot
                // was hit.
                int jackpotType = _majorReseted 
                    ? 9
                    : _minorReseted
                        ? 8
                        : -1;

                // With a jackpot and an "OkBtn" found, the jackpot component shows its own popup,
                // and the loaded win popup is only disposed by the finally block.
                if (jackpotType != -1 && null != popUp.FindAllById<SceneObject>("OkBtn"))
                {
                    await _jackpotComponent.ShowJackpotWinPopupFromBonus(jackpotType, result);
                }
                else
                {
                    // Either a tap anywhere on the popup or the end of the outro sound finishes
                    // the wait; TrySetResult lets whichever comes second pass without error.
                    var taskSource = new System.Threading.Tasks.TaskCompletionSource();
                    popUp.IsTouchable = true;
                    popUp.TouchableArea = new Rectangle(0, 0, popUp.Size.Width, popUp.Size.Height);
                    popUp.TouchEvent += (o, ev) => taskSource.TrySetResult();
                    var winField = popUp.FindById<TextRendererSceneObject>(WinValueTextName);
                    winField.EditedLine.Text = result.ToCommaSeparatedString();

                    var title = popUp.FindById<SceneObject>(ResultPopupTitleName);
                    // The congratulations title is always posted, then the major or minor title
                    // when that jackpot was hit.
                    title.PostStateMachineEvent(ResultPopupCongrType);
                    if (_majorReseted)
                    {
                        title.PostStateMachineEvent(ResultPopupMajorType);
                    }
                    else if (_minorReseted)
                    {
                        title.PostStateMachineEvent(ResultPopupMinorType);
                    }

                    Canvas.AddChild(popUp);

                    SoundsLogic.StartSound(BonusOutroSoundName, false, true, () => taskSource.TrySetResult());

                    await popUp.WaitForAnimationComplete(PlayState);
                    if (StopToken.IsCancellationRequested)
                        throw new OperationCanceledException();

                    await taskSource.Task;
                    if (StopToken.IsCancellationRequested)
                        throw new OperationCanceledException();

                    await popUp.WaitForAnimationComplete(DisappearanceState);
                    if (StopToken.IsCancellationRequested)
                        throw new OperationCanceledException();
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                Canvas.RemoveChild(popUp);
                popUp.Dispose();
            }
        }

        /// <summary>
        /// If the state's enter action is still running, the method waits on its Done event;
        /// otherwise it plays the state through WaitForAnimationComplete.
        /// </summary>
        private async Task WaitUntilAnimationDone(SceneObject sceneObject, string animName)
        {
            var animAction = sceneObject.StateMachine.FindStateById(animName).EnterAction;
            if (!animAction.IsDone)
            {
                var task = new TaskCompletionSource<bool>();
                // Given a placeholder first so the handler below can refer to itself and
                // unsubscribe after firing once.
                Action doneAction = () => { };

                doneAction = () =>
                {
                    animAction.Done -= doneAction;
                    task.TrySetResult(true);
                };

                animAction.Done += doneAction;
                await task.Task;
            }
            else
            {
                await sceneObject.WaitForAnimationComplete(animName);
            }
        }
    }
}
