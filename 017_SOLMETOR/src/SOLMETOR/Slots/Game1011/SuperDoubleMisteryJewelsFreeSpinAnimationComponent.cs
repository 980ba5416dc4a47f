/*
 * Drives this slot's free-spin presentation: the "Banner" scene's states and sound, the trigger
 * and retrigger popups, and the completion popup. OnInitialize resolves the content managers, the
 * banner and a reel state provider. OnStart wires spin, free-spin and state-machine transition
 * events to handlers that share the _isPlaying flag. OnStartFreeSpins sets that flag, so spin
 * starts play "anim" and free-spin entries show a multiplier label; OnStopFreeSpins clears it and
 * returns the banner to "st_0". CreateScatterAnimation runs the scatter line animation, then a
 * muted popup phase, and finally re-enables the bottom panel.
 */
namespace SOLMETOR.Slots.Game1011
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Areas.Machine;
    using Areas.Machine.Components;
    using Areas.Machine.Components.Animation;
    using Areas.Machine.Reels;
    using Evtero;
    using Evtero.Actions;
    using Evtero.Actions.Interval;
    using Evtero.AudioPlayers;
    using Evtero.Components;
    using Evtero.Events;
    using Evtero.Ext.Scene;
    using Evtero.Fsm;
    using Evtero.Scene.V2;
    using ReelsEngine.BaseGame;
    using ReelsEngine.BaseGame.ReelNetAPI;
    using ReelsEngine.BaseGame.StateMachine.States;
    using SF.Common.Resources;
    using SF.Common.Screen;
    using SF.Common.Utils;
    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Networking.Model;
    using BRITEVEX.Machines.Slots;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Common;
    using VDS.Areas.MachineScreen;

    internal class SuperDoubleMisteryJewelsFreeSpinAnimationComponent : Areas.Machine.Components.Animation.FreeSpinAnimationComponent
    {
        #region Fields

        /// <summary>
        /// Static, so it is shared by all instances; it only picks the display multiplier when a
        /// free spin has no win.
        /// </summary>
        private static readonly Random Random = new Random();

        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        /// <summary>
        /// Disposed in OnDispose. Both popup builders load their scene objects from its
        /// "common/popups" map.
        /// </summary>
        private ResourceHierarchyHolder _cmp;
        private SceneObject _banner;
        private DefaultReelStateProvider _reelStateProvider;
        /// <summary>
        /// True between OnStartFreeSpins and OnStopFreeSpins; it gates the banner's "anim" event
        /// and its multiplier label.
        /// </summary>
        private bool _isPlaying;
        private SelectorPopupAnimator _animator;

        /// <summary>
        /// Sets the range of the random offset: 2 + Random.Next(5) gives a value from 2 to 6.
        /// </summary>
        private const int IconsCount = 5;

        #endregion
        #region Constructors

        public SuperDoubleMisteryJewelsFreeSpinAnimationComponent(IGameContentProvider gameContentProvider,
                                                                  ScreenSettings screenSettings, MachineTable machineTable,
                                                                  MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory)
            : base(machineTable, eventAggregator, uiFactory, commandFactory)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
        }

        #endregion
        #region Overrides

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _cmp = _gameContentProvider.GameContentManagers(GameId);
            _banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");
            // Built on this component's StateMachine. Its SpinStarted and SpinResponse events feed
            // OnSpinStarted and OnSpinResponse, and OnDispose disposes it.
            _reelStateProvider = new DefaultReelStateProvider(StateMachine);
            _isPlaying = false;
        }

        protected override void OnStart()
        {
            base.OnStart();
            _reelStateProvider.SpinStarted += OnSpinStarted;
            _reelStateProvider.SpinResponse += OnSpinResponse;
            // OnFreeSpinsEntering runs here on FreeSpin entry. OnSpinResponse also calls it when a
            // response's FreeSpins list is empty.
            GameEnvironment.GameStateMachine.FreeSpin.ParamedEntering += OnFreeSpinsEntering;
            GameEnvironment.SlotState.StartFreeSpins += OnStartFreeSpins;
            GameEnvironment.SlotState.StopFreeSpins += OnStopFreeSpins;
            // Banner streams are muted after StopToBonus finishes and restored after
            // BonusToFreeSpin finishes.
            GameEnvironment.GameStateMachine.StopToBonus.Finished += MuteSound;
            GameEnvironment.GameStateMachine.BonusToFreeSpin.Finished += UnmuteSound;
            GameEnvironment.GameStateMachine.BonusToEndFreeSpin.Finished += DisableBonusInResponse;
            // An empty interval action makes EndFreeSpinToIdle complete without any animation.
            GameEnvironment.GameStateMachine.EndFreeSpinToIdle.SetLazyAnimation(ex =>
                                                                                    new EmptyIntervalAction());
        }

        private void OnFreeSpinsEntering(SpinResponseEx curr, SpinResponseEx previous)
        {
            if (_isPlaying)
            {
                // The cast applies to the whole conditional. A winning spin shows the response's
                // RandomEventMultiplier; a spin with no win shows a random 2 to 6. For example,
                // Random.Next(5) = 2 sends "x4".
                var amount = (int) (curr.WinAmount > 0 ? curr.RandomEventMultiplier : 2 + Random.Next(IconsCount));
                _banner.StateMachine.SendEvent(new ParamEvent<string>(string.Format("x{0}", amount)));
            }
        }

        private void DisableBonusInResponse()
        {
            // Clears IsBonus on the response held by BonusToEndFreeSpin once that transition
            // finishes.
            GameEnvironment.GameStateMachine.BonusToEndFreeSpin.CurrentResponse.IsBonus = false;
        }

        private void UnmuteSound()
        {
            // Sets every streaming player under the banner to full volume; MuteSound sets the same
            // players to 0.
            foreach (var sceneObject in _banner.FindByType<StreamingSceneObject>())
            {
                sceneObject.StreamingPlayer.Volume = 1f;
            }
        }

        private void MuteSound()
        {
            foreach (var sceneObject in _banner.FindByType<StreamingSceneObject>())
            {
                sceneObject.StreamingPlayer.Volume = 0f;
            }
        }

        private void OnSpinResponse(SpinResponseEx curr, SpinResponseEx prev)
        {
            if (curr.FreeSpins.Count == 0) OnFreeSpinsEntering(curr, prev);
        }

        private void OnStartFreeSpins(SpinResponseEx resp)
        {
            UnmuteSound();
           // The bottom panel is disabled here; the last step of CreateScatterAnimation's popup
           // sequence enables it again.
           EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
            _isPlaying = true;
            _banner.StateMachine.SendEvent(new ParamEvent<string>("free_spins"));
        }

        /// <summary>
        /// Because this is async void, control returns to the event source at the await. The banner
        /// switches to "st_0" only after "end_free_spins" completes. _isPlaying is already false by
        /// then, so spin and entry events stop updating the banner in the meantime.
        /// </summary>
        private async void OnStopFreeSpins(SpinResponseEx resp)
        {
            _isPlaying = false;
            await _banner.WaitForAnimationComplete("end_free_spins");
            _banner.StateMachine.SendEvent(new ParamEvent<string>("st_0"));
        }

        private void OnSpinStarted()
        {
            if (_isPlaying)
            {
                _banner.StateMachine.SendEvent(new ParamEvent<string>("anim"));
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Detaches the spin handlers, the free-spin start/stop handlers and the three
            // transition handlers attached in OnStart.
            _reelStateProvider.SpinStarted -= OnSpinStarted;
            _reelStateProvider.SpinResponse -= OnSpinResponse;
            GameEnvironment.SlotState.StartFreeSpins -= OnStartFreeSpins;
            GameEnvironment.SlotState.StopFreeSpins -= OnStopFreeSpins;
            GameEnvironment.GameStateMachine.StopToBonus.Finished -= MuteSound;
            GameEnvironment.GameStateMachine.BonusToFreeSpin.Finished -= UnmuteSound;
            GameEnvironment.GameStateMachine.BonusToEndFreeSpin.Finished -= DisableBonusInResponse;
        }

        protected override void OnDispose()
        {
            // Releases the reel state provider and the content managers before the base component
            // disposes.
            _reelStateProvider.Dispose();
            _cmp.Dispose();
            base.OnDispose();
        }

        #endregion
        #region Methods

        protected override AbstractIntervalAction CreateScatterAnimation(BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
        {
            // The first stage disables the bottom panel, then plays the scatter line animation
            // using the free-spin and anticipation config and the regular sound model.
            var animation = new SequenceInterval(
                new FuncIntervalAction(() => { EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing); }, true),
                apb.BuildScatterLineAnimation(current.WinLines, current.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.GameConfig.AnticipationConfig,
                                              GetRegularSoundModel())
                );

            var popupAnimator = new List<AbstractIntervalAction>();
            popupAnimator.Add(new FuncIntervalAction(MuteSound, true));
            // Equal counts choose the trigger popup (selector index 2, "freespins"). Otherwise the
            // retrigger popup (index 3, "retrigger") is shown, with its info-panel messages.
            if (current.FreeSpins.Count == current.TotalFreeSpins)
            {
                // The sequence starts ShowPopup but does not wait for it; the 3500 ms delay that
                // follows paces the steps. Meanwhile the popup plays its "play" animation, a 3000
                // ms wait and its "disappearance" animation.
                popupAnimator.Add(new FuncIntervalAction(async () => await ShowPopup(CreateTrigerPopupSceneObject(2)), true));
                popupAnimator.Add(ActionPlans.Delay(3500));
                // OnStartFreeSpins unmutes the banner, disables the bottom panel, sets _isPlaying
                // and sends "free_spins", so this branch needs no separate UnmuteSound step.
                popupAnimator.Add(new FuncIntervalAction(() => OnStartFreeSpins(current), true));
                popupAnimator.Add(ActionPlans.Delay(1000));
            }
            else
            {
                popupAnimator.Add(new FuncIntervalAction(async () => await ShowPopup(CreateTrigerPopupSceneObject(3)), true));
                popupAnimator.Add(ClassicActionPlans.InfoPanel.FreeGamesRetriggered(EventAggregator));
                popupAnimator.Add(ActionPlans.Delay(3500));
                // Extra spins are the difference between the totals: for example, 15 now minus 10
                // before announces 5 more free games.
                popupAnimator.Add(ClassicActionPlans.InfoPanel.MoreFreeGames(EventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins));
                popupAnimator.Add(new FuncIntervalAction(UnmuteSound, true));
                popupAnimator.Add(ActionPlans.Delay(1000));
            }
            // Runs after both branches and re-enables the bottom panel that the scatter stage and
            // OnStartFreeSpins disabled.
            popupAnimator.Add(new FuncIntervalAction(() => { EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing); }, true));
            
            return new SequenceInterval(
                animation,
                new SequenceInterval(popupAnimator)
                );
        }

        private SceneObject CreateTrigerPopupSceneObject(int winIndex)
        {
            // "@" is replaced by the screen's aspect string, so one template name loads the layout
            // that matches the current ratio.
            var soContext =
                _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            // Initialize runs before the animator is created; the animator's constructor
            // immediately looks up "BonusType" and starts its ticker.
            soContext.Initialize();

            // Held in a field so the latest animator stays referenced; each call replaces the
            // previous one.
            _animator = new SelectorPopupAnimator(soContext, winIndex);

            return soContext;
        }

        protected override async Task ShowPopup(SceneObject popup)
        {
            var p = new SuperDoubleMisteryJewelsPopup(popup);
            // A fade layer at 0.8 goes over the view with the popup wrapper inside it, so removing
            // and disposing the fade takes the popup with it.
            var fade = new FadeSceneObject(((SceneObject)ViewContext.View).Game, 0.8f);
            ViewContext.View.AddChild(fade);
            fade.AddChild(p);

            await popup.WaitForAnimationComplete("play");
            await GameTimer.Wait(3000, Canvas.FramePulse);
            await popup.WaitForAnimationComplete("disappearance");

            // Once the stop token is cancelled, the method returns and the fade is left in place.
            if (StopToken.IsCancellationRequested) return;

            ViewContext.View.RemoveChild(fade, ComponentRemoveMode.Dispose);
        }

        protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
            // Returns null, so no completion popup is shown, when FreeSpinsAmount is 0.
            if (current.FreeSpinsAmount == 0) return null;
            var soContext =
                _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

            // The amount is written into "WinText" before Initialize runs on the loaded object.
            soContext.FindById<TextRendererSceneObject>("WinText").Text = current.FreeSpinsAmount.ToShortenedString(6, shortForm: true);

            soContext.Initialize();
            return soContext;
        }

        #endregion
    }
}
