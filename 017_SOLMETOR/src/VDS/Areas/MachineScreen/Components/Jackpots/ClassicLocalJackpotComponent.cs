/*
 * Drives a slot machine's local progressive jackpot display. It builds one prize object and one or
 * two text fields per jackpot from a spin response, keeps their values in step with later
 * responses and bet changes, and shows welcome and win popups. It hooks into the game state
 * machine. Entering InitGame builds the jackpot set, leaving MakeRequest updates values and adds
 * won jackpot prizes into the response's lines and total, and the RegularSpin-to-Idle transition
 * plays the win popup. Prize objects write their text back through UpdateJackpotValue, and
 * snapshots of all jackpots are copied into the session's game entry for the lobby.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SF.Common.Controllers;
using SF.Common.Screen;
using SF.Common.UI.ViewContext;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot;
using SOLMETOR.Controllers.Slot;
using SOLMETOR.Core.Extensions;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;
using SF.Common;
using SF.Common.Resources;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Networking.Model;
using Bet = BRITEVEX.Machines.Bet;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Scene.V2;
using Evtero.Utils;

namespace VDS.Areas.MachineScreen.Components.Jackpots
{
    public class ClassicLocalJackpotComponent : SlotComponentBase, IJackpotUpdater
    {
        /// <summary>
        /// Scene ids of the jackpot text fields, where {0} is the jackpot's iconCount: for
        /// iconCount 5 the fields are "JackpotPrize5" and "JackpotPrizeDis5", both searched under
        /// the "JackpotPrizes" object.
        /// </summary>
        private const string JackpotPrizesFieldsName = "JackpotPrizes";
        private const string JackpotPrizeEnableFieldName = "JackpotPrize{0}";
        private const string JackpotPrizeDisableFieldName = "JackpotPrizeDis{0}";
        
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly ScreenSettings _screenSettings;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly GameSession _gameSession;
        private readonly BetManager _betManager;
        private readonly ShareSettings _shareSettings;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        
        /// <summary>
        /// Subscription to NewJackpotValueSubject, disposed first in OnDispose.
        /// </summary>
        private IDisposable _machinesEventAggregatorSubscriber;
        private ResourceHierarchyHolder _cmp;
        /// <summary>
        /// These three maps are keyed by jackpot id and filled together in JackpotInitialize. A
        /// disable-field entry exists only when the scene has a matching "JackpotPrizeDis" object,
        /// so lookups into it must tolerate a missing key.
        /// </summary>
        private Dictionary<int, JackpotPrizeObject> _jackpotObjects;
        private Dictionary<int, BitmapTextSceneObject> _jackpotEnableFields;
        private Dictionary<int, BitmapTextSceneObject> _jackpotDisableFields;
        private SceneObject _jackpotPrizesFields;
        /// <summary>
        /// Shared final step of the spin-to-idle win sequence; OnRegularSpinEntered clears its Skip
        /// flag before a win animation and sets it again afterwards.
        /// </summary>
        private WaitAction _waitAction;
        
        protected Dictionary<int, BitmapTextSceneObject> JackpotFields { get { return _jackpotEnableFields; } }
        protected ResourceHierarchyHolder ResourceHierarchyHolder { get { return _cmp; } }
        protected ScreenSettings ScreenController { get { return _screenSettings; } }
        protected Dictionary<int, JackpotPrizeObject> JackpotObjects { get { return _jackpotObjects; } }
        protected virtual string JackpotWinPopupHideAnimation { get { return "hide"; } }
        protected virtual string JackpotWelcomePopupHideAnimation { get { return "hide"; } }
        
        public ClassicLocalJackpotComponent(GameSession gameSession, BetManager betManager,
            IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator,
            NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, 
            ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator)
        {
            _gameSession = gameSession;
            _betManager = betManager;
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _appEventAggregator = appEventAggregator;
            _shareSettings = shareSettings;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Content managers for this game, used to load the popup scenes and disposed in
            // OnDispose.
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            _jackpotPrizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            _jackpotObjects = new Dictionary<int, JackpotPrizeObject>();
            _jackpotEnableFields = new Dictionary<int, BitmapTextSceneObject>();
            _jackpotDisableFields = new Dictionary<int, BitmapTextSceneObject>();
            _betManager.BetChanged += OnBetChanged;

            // The paytable visibility event is wired only when the parent is a SlotController;
            // otherwise the panel is never hidden for the paytable.
            var parent = Parent as SlotController;
            if (parent != null)
                parent.HanldeVisibilityUnderPaytableEvent += OnDisableJackpotPanel;
            GameStateMachine<SpinResponseEx> stateMachine = GameEnvironment.GameStateMachine;
            stateMachine.MakeRequest.ParamedExited += MakeRequestExited;
            stateMachine.InitGame.ParamedEntered += InitGameEntered;
            stateMachine.RegularSpin.ParamedEntered += RegularSpinEntered;

            _waitAction = new WaitAction();
            // Registers CreateJackpotWinAction as a lazily built animation on the
            // RegularSpin-to-Idle transition, so each spin's response is wrapped when that
            // transition plays.
            stateMachine.RegularSpinToIdle.SetLazyAnimationInOrder( CreateJackpotWinAction, 18 );
            
            // Until OnInitGameEntered removes this handler, every Idle entry turns the bottom
            // panel off again, so it stays off while the welcome popup is pending.
            stateMachine.Idle.Entered += DisableBottomPanel;

            // The lambda receives the component as a parameter instead of capturing this, as
            // WeakSubscribe's target argument allows. Each new value set rebuilds all jackpots and
            // then re-applies the current bet.
            _machinesEventAggregatorSubscriber = _machinesEventAggregator.NewJackpotValueSubject
                .WeakSubscribe(this, (component, resp) => component.OnNewJackPotValues(resp));
        }
        protected virtual void OnNewJackPotValues(SpinResponseEx resp)
        {
            JackpotInitialize(resp);
            _betManager.SetBet(_betManager.CurrentBet.Id, true);
        }

        protected virtual void DisableBottomPanel()
        {
            _machinesEventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
        }
        protected virtual void EnableBottomPanel()
        {
            _machinesEventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
        }
        private void RegularSpinEntered(SpinResponseEx current, SpinResponseEx previous)
        {
        }
        private void InitGameEntered(SpinResponseEx current, SpinResponseEx previous)
        {
            OnInitGameEntered(current, previous);
        }
        private void MakeRequestExited(SpinResponseEx current, SpinResponseEx previous)
        {
            OnMakeRequestExited(current, previous);
        }
        /// <summary>
        /// Pushes the latest values to the lobby before stopping, then interrupts each prize
        /// object's running animation.
        /// </summary>
        protected override void OnStop()
        {
            RefreshJackpotInLobby();
            foreach (var value in _jackpotObjects.Values)
            {
                value.InterruptAnimator();
            }
            base.OnStop();
        }

        protected override void OnDispose()
        {
            // Detaches from every source wired in OnInitialize before disposing the content
            // managers and prize objects, so no handler runs against disposed objects.
            _machinesEventAggregatorSubscriber.Dispose();
            GameStateMachine<SpinResponseEx> stateMachine = GameEnvironment.GameStateMachine;
            _betManager.BetChanged -= OnBetChanged;
            stateMachine.Idle.ParamedEntered -= OnEndOfFreeSpins;
            stateMachine.MakeRequest.ParamedExited -= MakeRequestExited;
            stateMachine.InitGame.ParamedEntered -= InitGameEntered;
            stateMachine.RegularSpin.ParamedEntered -= RegularSpinEntered;
            stateMachine.Idle.Entered -= DisableBottomPanel;
            _cmp.Dispose();
            foreach (var jackpotPrizeObject in _jackpotObjects.Values)
            {  
                jackpotPrizeObject.Dispose();
            }
            base.OnDispose();
        }

        /// <summary>
        /// Order matters: values are updated first, then any won prize is added into the response's
        /// win lines and total, and only then is the lobby snapshot taken.
        /// </summary>
        protected virtual void OnMakeRequestExited(SpinResponseEx curResponse, SpinResponseEx prevResponse)
        {
            JackpotValuesUpdate(curResponse.ProgressiveJackpots);
            CheckJackpotWin(curResponse);
            RefreshJackpotInLobby();
        }
        
        protected virtual void JackpotInitialize(SpinResponseEx curResponse)
        {
            // Clearing first lets a rebuild from a new value set reuse the same ids. Within one
            // response a repeated id would make Dictionary.Add throw.
            _jackpotObjects.Clear();
            _jackpotEnableFields.Clear();
            _jackpotDisableFields.Clear();
            var gameJackpotDtos = curResponse.ProgressiveJackpots;
            foreach (var gameJackpotDto in gameJackpotDtos)
            {
                var jackpotFieldId = string.Format(JackpotPrizeEnableFieldName, gameJackpotDto.iconCount);
                var fieldObject = _jackpotPrizesFields.FindById<BitmapTextSceneObject>(jackpotFieldId);
                var jackpotDisFieldId = string.Format(JackpotPrizeDisableFieldName, gameJackpotDto.iconCount);
                var fieldDisObject = _jackpotPrizesFields.FindById<BitmapTextSceneObject>(jackpotDisFieldId);
                // Each prize object starts from the current total bet and receives this component
                // as its updater for text changes.
                var jackpotPrizeObj = new JackpotPrizeObject(Canvas, gameJackpotDto, _betManager.TotalBet, this);

                _jackpotObjects.Add(gameJackpotDto.id, jackpotPrizeObj);
                _jackpotEnableFields.Add(gameJackpotDto.id, fieldObject);
                if(fieldDisObject != null)
                    _jackpotDisableFields.Add(gameJackpotDto.id, fieldDisObject);
            }
            // Forced update so every new prize object shows its value at once.
            JackpotValuesUpdate(gameJackpotDtos, true);
        }
        
        /// <summary>
        /// Async void, so the state machine does not wait for it. The welcome popup is shown, with
        /// the jackpot fields hidden behind it, only when the response has no free spins and is not
        /// a bonus. Otherwise the prize objects are synced to the current bet directly.
        /// </summary>
        protected virtual async void OnInitGameEntered(SpinResponseEx curResponse, SpinResponseEx prevResponse)
        {
            DisableBottomPanel();
            JackpotInitialize(curResponse);

            if(curResponse.FreeSpins.Count == 0 && !curResponse.IsBonus)
            {
                SetVisibleJackpotFields(false);
                await ShowJackpotWelcomePopup();
                SetVisibleJackpotFields(true);
            }
            else
            {
                OnBetChanged(_betManager.CurrentBet);
            }

            EnableBottomPanel();
            // After this, later Idle entries no longer turn the bottom panel off.
            GameEnvironment.GameStateMachine.Idle.Entered -= DisableBottomPanel;
        }

        /// <summary>
        /// One-shot handler that removes itself before showing the welcome popup; the popup task is
        /// not awaited.
        /// </summary>
        private void OnEndOfFreeSpins(SpinResponseEx current, SpinResponseEx previous)
        {
            GameEnvironment.GameStateMachine.Idle.ParamedEntered -= OnEndOfFreeSpins;
            ShowJackpotWelcomePopup();
        }

        /// <summary>
        /// Async void: only the first won jackpot in the response is animated, and _waitAction.Skip
        /// is reset to true even when nothing was won.
        /// </summary>
        protected virtual async void OnRegularSpinEntered(SpinResponseEx current)
        {
            _waitAction.Skip = false;
            var gameJackpotDtos = current.ProgressiveJackpots;
            foreach (var gameJackpotDto in gameJackpotDtos)
            {
                if (gameJackpotDto.won)
                {
                    await CreateJackpotWinAnimation(gameJackpotDto);
                    break;
                }
            }

            _waitAction.Skip = true;
        }

        protected void RefreshJackpotInLobby()
        {
            // The session entry is overwritten only when the game is found and at least one
            // jackpot exists.
            var game = _gameSession.Games.GetById(GameId);
            var progressivesJackpots = GenerateProgressivesJackpots();
            if (game != null && progressivesJackpots != null)
                game.ProgressiveJackpot = progressivesJackpots;
        }

        /// <summary>
        /// Returns null when there are no jackpots, which RefreshJackpotInLobby treats as nothing
        /// to write. Otherwise it returns fresh copies of each prize object's info in dictionary
        /// order, with maxTotalBet taken from the bet manager rather than from the stored info.
        /// </summary>
        private GameJackpotDto[] GenerateProgressivesJackpots()
        {
            if (_jackpotObjects == null || _jackpotObjects.Values.Count == 0)
                return null;

            var prizeObjects = _jackpotObjects.Values.ToArray();
            var progressives = new GameJackpotDto[prizeObjects.Length];
            for (int i = 0; i < prizeObjects.Length; i++)
            {
                var jackpotDto = prizeObjects[i].JackpotInfo;
                GameJackpotDto jackpotDtoForSave = new GameJackpotDto
                {
                    id = jackpotDto.id,
                    prize = jackpotDto.prize,
                    won = jackpotDto.won,
                    iconCount = jackpotDto.iconCount,
                    combinationMultiplier = jackpotDto.combinationMultiplier,
                    maxTotalBet = _betManager.MaxTotalBet,
                };
                progressives[i] = jackpotDtoForSave;
            }
            return progressives;
        }

        /// <summary>
        /// The newBet argument is not read; every prize object is rescaled from the bet manager's
        /// current TotalBet, and then the lobby copy is refreshed.
        /// </summary>
        protected virtual void OnBetChanged(Bet newBet)
        {
            foreach (var jackpotObject in _jackpotObjects.Values)
            {
                jackpotObject.UpdateTotalBet(_betManager.TotalBet);
            }

            RefreshJackpotInLobby();
        }

        private void OnDisableJackpotPanel(bool value)
        {
            // True from the paytable hides the whole jackpot panel, and false shows it again.
            _jackpotPrizesFields.Visible = !value;
        }

        private void SetVisibleJackpotFields(bool value)
        {
            foreach (var fieldObject in _jackpotEnableFields.Values)
            {
                fieldObject.Visible = value;
            }
            foreach (var fieldDisObject in _jackpotDisableFields.Values)
            {
                fieldDisObject.Visible = value;
            }
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an id not built by JackpotInitialize, so
        /// this and JackpotValuesUpdate require initialization with the same jackpot set.
        /// </summary>
        protected void JackpotValuesUpdateOnFreeSpin(GameJackpotDto[] newJackpotValues)
        {
            foreach (var newJackpotValue in newJackpotValues)
            {
                _jackpotObjects[newJackpotValue.id].UpdateJackpotInfoOnFreeSpin(newJackpotValue);
            }
        }

        protected void JackpotValuesUpdate(GameJackpotDto[] newJackpotValues, bool force = false)
        {
            foreach (var newJackpotValue in newJackpotValues)
            {
                _jackpotObjects[newJackpotValue.id].UpdateJackpotInfo(newJackpotValue, force);
            }
        }

        /// <summary>
        /// For each won jackpot the prize is added to the response in place. It goes to the first
        /// progressive ClassicLine if one exists, otherwise to every win line whose icons are all
        /// scatter icons, and in both cases to the response total, with WinType set to Jackpot. Two
        /// won jackpots each add their own prize.
        /// </summary>
        protected void CheckJackpotWin(SpinResponseEx response)
        {
            var gameJackpotDtos = response.ProgressiveJackpots;
            foreach (var jackpot in gameJackpotDtos)
            {
                if (!jackpot.won)
                {
                    continue;
                }

                var scatterIcons = Params.ScatterIcons;
                var lines        = response.WinLines;
                var reels        = response.ViewReels;

                var jackpotLine = lines.FirstOrDefault(l=> l is ClassicLine && ((ClassicLine)l).IsProgressive);
                if (jackpotLine != null)
                {
                    jackpotLine.WinAmount += jackpot.prize;
                }
                else
                {
                    foreach (var line in lines)
                    {
                        // A flat icon index maps to reel index % Reels and row index / Reels: with
                        // 5 reels, index 7 is reel 2, row 1.
                        if (line.IconsIndexes.All(
                            index => scatterIcons.Contains(reels[index % Params.Reels][index / Params.Reels])))
                        {
                            line.WinAmount += jackpot.prize;
                        }
                    }
                }
                response.WinAmount += jackpot.prize;
                response.WinType = WinType.Jackpot;
            }
        }

        protected virtual SceneObject CreateJackpotWinPopupSceneObject()
        {
            // The scene file name carries the screen's aspect string, so each supported ratio
            // needs its own "sceneJackpotWin" object in "common/popups".
            var scene = _cmp.Map["common/popups"].Load<SceneObject>
                (string.Format("sceneJackpotWin{0}.object",
                    _screenSettings.ScreenRatio.AsAspectString()));
            scene.Initialize();
            return scene;
        }
        
        protected virtual SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            var scene = _cmp.Map["common/popups"].Load<SceneObject>
                (string.Format("sceneJackpotWelcome{0}.object",
                    _screenSettings.ScreenRatio.AsAspectString()));
            scene.Initialize();
            return scene;
        }

        /// <summary>
        /// The stored prize is set to 0 and force-pushed to the prize object, which also changes
        /// the response's own dto. The popup amount is the original prize plus
        /// combinationMultiplier times TotalBet. For example, prize 5000, multiplier 10 and total
        /// bet 2 show 5020.
        /// </summary>
        protected async Task CreateJackpotWinAnimation(GameJackpotDto jackpotInfo)
        {
            var jackpotTempPrize = jackpotInfo.prize;
            jackpotInfo.prize = 0d;
            _jackpotObjects[jackpotInfo.id].UpdateJackpotInfo(jackpotInfo, true);
            await ShowJackpotWinPopup(jackpotInfo.iconCount, jackpotTempPrize + jackpotInfo.combinationMultiplier * _betManager.TotalBet);
        }
        
        protected virtual SceneObject JackpotWinPopupHideAnimationObject(SceneObject popupContext) { return popupContext; }
        
        /// <summary>
        /// Subclasses can return a different popup type; the base popup is created with true as its
        /// second argument and tagged with the jackpot number.
        /// </summary>
        protected virtual LocalJackpotPopup CreateJackpotPopup(SceneObject popupContext, int jackpotNumber)
        {
            return new LocalJackpotPopup(popupContext, true) {JackpotNumber = jackpotNumber};
        }
        
        /// <summary>
        /// Sends a jackpot sharing gift event up the component tree with the prize and this game's
        /// id.
        /// </summary>
        protected virtual void JackpotSharingEvent(double jackpotPrize)
        {
            DispatchBubblingEvent(new BubblingEvent(new GiftSharingEvent(new JackpotSharing(jackpotPrize, GameId, "", "")), false));
        }

        /// <summary>
        /// The popup closes by itself after 4000 ms or on a touch only when it offers neither
        /// sharing nor collect. Otherwise it stays open until the user acts or the component's
        /// StopToken fires.
        /// </summary>
        protected virtual async Task ShowJackpotWinPopup(int jackpotNumber, double jackpotPrize)
        {
            var popupContext = CreateJackpotWinPopupSceneObject();
            var popup = CreateJackpotPopup(popupContext, jackpotNumber);
            
            var tokenSource = new CancellationTokenSource();
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(StopToken, tokenSource.Token);
            var touchHook = new TouchHook("Info", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
            if (!popup.WithSharing && !popup.WithCollect)
            {
                touchHook.Canceled += () => { tokenSource.Cancel(); };
                touchHook.Add();
                tokenSource.CancelAfter(4000);
            }

            // If Checkbox is checked in settings, it will be checked after jackpot
            popup.IsSharingSelected = await _shareSettings.ShouldBeShareCheckboxSelected();

            var animator = new Animator(popupContext.FramePulse);
            // The displayed win counts from 0 up to jackpotPrize with linear interpolation over a
            // 2500 duration, driven by the popup scene's frame pulse.
            animator.LinearInterpolation(2500f, 0d, jackpotPrize, v => popup.WinValue = v,
                MathHelper.LinearInterpolation);

            var behavior = new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () => JackpotWinPopupHideAnimationObject(popupContext).WaitForAnimationComplete(JackpotWinPopupHideAnimation)
            };
            // Shown on the component's own ViewContext, unlike the welcome popup, which goes
            // through ShowPopupOnGameViewContext.
            var result = await ViewContext.Show(popup, linkedCts.Token, behavior);
            if (popup.WithSharing)
            {
                // The checkbox choice is stored whenever sharing was offered, and the share event
                // is sent only for a completed CloseAndShare result.
                _shareSettings.SetSharingEnabled(popup.IsSharingSelected);
                if (result.IsCompleted && result.Result == LocalJackpotPopupResult.CloseAndShare)
                {
                    JackpotSharingEvent(jackpotPrize);
                }
            }

            animator.Dispose();
            touchHook.Dispose();
            popup.Dispose();
        }

        /// <summary>
        /// Returns at once if no welcome scene is loaded. Unlike the win popup, it always closes on
        /// a touch, after 4000 ms, or on stop.
        /// </summary>
        protected virtual async Task ShowJackpotWelcomePopup()
        {
            var popupContext = CreateJackpotWelcomePopupSceneObject();
            if (popupContext == null)
                return;
            
            var popup = new PopupContractPreventClose<Unit>(popupContext, false);

            var tokenSource = new CancellationTokenSource();
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(StopToken, tokenSource.Token);

            var touchHook = new TouchHook("Info", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
            
            touchHook.Canceled += () => { tokenSource.Cancel(); };
            touchHook.Add();
            tokenSource.CancelAfter(4000);
            
            var behavior = new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () => popupContext.WaitForAnimationComplete(JackpotWelcomePopupHideAnimation)
            };
            await ShowPopupOnGameViewContext(popup, linkedCts.Token, behavior);

            touchHook.Dispose();
            popup.Dispose();
        }

        /// <summary>
        /// The info panel is hidden and locked for the popup's lifetime. The popup runs in a
        /// separate "Jackpot" view context that is disposed once the popup finishes, and then the
        /// panel is unlocked.
        /// </summary>
        protected virtual async Task ShowPopupOnGameViewContext<T>(Popup<T> popup, CancellationToken token, IShowingBehavior behavior)
        {
            _machinesEventAggregator.HideInfoPanel.OnNext(Unit.Nothing);
            _machinesEventAggregator.LockInfoPanel.OnNext(true);

            using (var vc = new ViewContext(Canvas, _navigationStack, "Jackpot"))
            {
                await vc.Show(popup, token, behavior);
            }

            _machinesEventAggregator.LockInfoPanel.OnNext(false);
        }

        /// <summary>
        /// Callback from JackpotPrizeObject. The enabled field for the id must exist, while the
        /// disabled field is updated only when one was found at initialization.
        /// </summary>
        public virtual void UpdateJackpotValue(JackpotPrizeObject jackpot, string jackpotValue)
        {
            _jackpotEnableFields[jackpot.JackpotInfo.id].Text = jackpotValue;
            
            BitmapTextSceneObject disjackpotTextSceneObject;
            if (_jackpotDisableFields.TryGetValue(jackpot.JackpotInfo.id, out disjackpotTextSceneObject))
                disjackpotTextSceneObject.Text = jackpotValue;
        }

        /// <summary>
        /// The sequence starts OnRegularSpinEntered and then runs the shared _waitAction. Because
        /// that method is async void, the FuncAction returns at its first await, and the Skip flag
        /// it toggles on _waitAction links the sequence's end to the win animation.
        /// </summary>
        private AbstractIntervalAction CreateJackpotWinAction(SpinResponseEx r)
        {
            return new Sequence(new FuncAction(() => OnRegularSpinEntered(r), true), _waitAction).AsInterval();
        }
    }
}
