/*
 * Assembles a slot game's component set by taking the default components, swapping several for
 * game-specific versions and adding respin and free-spin animation components. The free-spin
 * component hooks into the game state machine when it initializes. It sets a lazily built
 * animation for the begin-free-spin transition and subscribes to the entering events for
 * beginning, ending and recovering free spins. Those events drive a scene object with id "Banner"
 * and a looping anticipator sound. Popups are loaded by aspect-ratio name from a content holder
 * fetched at initialization, and they are shown over a fade layer until their "play" animation
 * ends.
 */
using System;
using System.Collections.Generic;
using Autofac;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Slots.Game1003;
using SOLMETOR.Slots.Game1012;
using SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine;
using SOLMETOR.Areas.MachineScreen.Slots.Game1034;
using Evtero;
using Evtero.AudioPlayers;
using Evtero.Ext.Scene;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using VDS.Areas.MachineScreen;
using VDS.Areas.MachineScreen.Components;
using Evtero.Actions.Interval;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using Evtero.Scene.V2;
using Evtero.Ext;
using SF.Common.Resources;
using SOLMETOR.Slots.Game1006;
using SF.Common.Utils;
using SF.Common.Screen;
using Evtero.Actions;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    /// <summary>
    /// Component set for this game, built entirely in Configure; each Replace swaps a registered
    /// component type for another, and each Append adds a component beside the rest.
    /// </summary>
    internal class CrazyCloverComponents : DefaultSlotComponents
    {
        public CrazyCloverComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // Runs first so the default component set exists before the calls below swap entries
            // in it and add to it.
            base.Configure();

            Replace<ReelEngineComponent, CrazyCloverReelEngineComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();
            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
            Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();
            Replace<ClassicBottomPanelComponent, CrazyCloverBottomPanelComponent>();
            Replace<ReelSoundModelComponent, CrazyCloverSoundModelComponent>();
            Replace<ActionPlanBuilderComponent, CrazyCloverActionPlanBuilderComponent>();
            Replace<ReelConfigComponent, RapidFireReelConfigComponent>();
            Replace<GameStateMachineComponent, CrazyCloverStateMachineComponent>();

            Append<CrazyCloverRespinAnimationComponent>();
            Append<CrazyCloverFreeSpinAnimationComponent>();
        }
    }

    /// <summary>
    /// Free-spin presentation layered on the base free-spin animation: banner states, anticipator
    /// sound, trigger/retrigger/complete popups, and a locked bottom panel while scatter and begin
    /// sequences play.
    /// </summary>
    internal class CrazyCloverFreeSpinAnimationComponent : FreeSpinAnimationComponent
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        /// <summary>
        /// Set in OnInitialize and disposed in OnDispose; every popup factory below indexes it, so
        /// popups can only be built between those two calls.
        /// </summary>
        private ResourceHierarchyHolder _cmp;

        public CrazyCloverFreeSpinAnimationComponent(
            MachineTable machineTable,
            MachinesEventAggregator eventAggregator,
            UIFactory uiFactory,
            CommandFactory commandFactory,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings
            )
            : base(machineTable, eventAggregator, uiFactory, commandFactory)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var gameStateMachine = GameEnvironment.GameStateMachine;
            var apb = GameEnvironment.GetActionPlanBuilder<CrazyCloverActionPlanBuilder>();
            // The lambda captures the action plan builder resolved once here, but the animation
            // itself is built on each transition from that transition's current and previous spin
            // responses.
            gameStateMachine.BeginFreeSpinToFreeSpin.SetLazyAnimation((c, p) => CreateBeginFreeSpinsAnimation( c, p, apb));
           
            gameStateMachine.BeginFreeSpins.ParamedEntering += BeginFreeSpins_ParamedEntering;
            gameStateMachine.EndOfFreeSpins.ParamedEntering += EndOfFreeSpins_ParamedEntering;
            gameStateMachine.FreeSpinRecovery.ParamedEntering += FreeSpinRecovery_ParamedEntering;

            _cmp = _gameContentProvider.GameContentManagers(GameId);
        }

        protected override void OnDispose()
        {
            _cmp.Dispose();
            base.OnDispose();
        }

        /// <summary>
        /// On recovery the banner is hidden and then switched to its free-spin state. If the sound
        /// model returns an anticipator sound, it is stopped, set to loop and played again, so it
        /// restarts from the beginning; if it returns null, this step is skipped.
        /// </summary>
        private void FreeSpinRecovery_ParamedEntering(SpinResponseEx current, SpinResponseEx previous)
        {
            var banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");

            banner.PostStateMachineEvent("hide");
            banner.PostStateMachineEvent("freespin_show");

            var anticipatorSound = GetRegularSoundModel().GetAnticipatorSound(0, 2);

            if (anticipatorSound != null)
            {
                anticipatorSound.Stop();
                anticipatorSound.Loop = true;
                anticipatorSound.Play();
            }
        }

        /// <summary>
        /// Shows the scatter message for the spin pair, then puts the banner into the same
        /// free-spin state that recovery uses.
        /// </summary>
        private void BeginFreeSpins_ParamedEntering(SpinResponseEx current, SpinResponseEx previous)
        {
            OnShowScatterMessage(current, previous);
            var banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");

            banner.PostStateMachineEvent("hide");
            banner.PostStateMachineEvent("freespin_show");
        }

        /// <summary>
        /// Reverses the begin/recovery handlers: the banner goes to "st_0" and then gets
        /// "freespin_hide", and the looping anticipator sound, if any, is stopped.
        /// </summary>
        private void EndOfFreeSpins_ParamedEntering(SpinResponseEx current, SpinResponseEx previous)
        {
            var banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");

            banner.PostStateMachineEvent("st_0");

            banner.PostStateMachineEvent("freespin_hide");

            var anticipatorSound = GetRegularSoundModel().GetAnticipatorSound(0, 2);

            anticipatorSound?.Stop();
        }

        /// <summary>
        /// Brackets the base scatter animation: the bottom panel is force-unlocked and disabled
        /// before it runs, and enabled again only after the whole base sequence has finished.
        /// </summary>
        protected override AbstractIntervalAction CreateScatterAnimation(
            BaseActionPlanBuilder apb,
            SpinResponseEx current,
            SpinResponseEx previous)
        {
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                    {
                        EventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
                        EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                    }),
                base.CreateScatterAnimation(apb, current, previous),
                new FuncIntervalAction(() => EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing))
            );
        }

        /// <summary>
        /// Builds the begin-free-spins sequence. It disables the bottom panel, restarts the
        /// anticipator sound as a loop, shows the trigger or retrigger popup, waits with a delay,
        /// and re-enables the panel as the last step on both paths.
        /// </summary>
        private AbstractIntervalAction CreateBeginFreeSpinsAnimation(
            SpinResponseEx current,
            SpinResponseEx previous,
            CrazyCloverActionPlanBuilder apb)
        {
            var actions = new List<AbstractIntervalAction>();

            actions.Add(new FuncIntervalAction(() =>
                {
                    EventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
                    EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                }));
            actions.Add(new FuncIntervalAction(() =>
                {
                    var anticipatorSound = GetRegularSoundModel().GetAnticipatorSound(0, 2);

                    if (anticipatorSound != null)
                    {
                        anticipatorSound.Stop();
                        anticipatorSound.Loop = true;
                        anticipatorSound.Play();
                    }
                }));

            // Equal counts select the first-trigger popup. For example, with FreeSpins.Count 10
            // and TotalFreeSpins 15 the else branch runs, and if the previous total was 10,
            // MoreFreeGames receives 5.
            if (current.FreeSpins.Count == current.TotalFreeSpins)
            // if it is first freespin not retrigger
            {
                actions.Add(new FuncIntervalAction(async () =>
                    {
                        await ShowPopup(CreateTrigerPopupSceneObject(current, previous));
                    }));
            }
            else
            // if it is retrigger
            {
                actions.Add(
                    new FuncIntervalAction(async () =>
                    {
                        await ShowPopup(CreateRetrigerPopupSceneObject(current, previous));
                    }));
                actions.Add(InfoPanel.FreeGamesRetriggered(EventAggregator));
                // Separates the retriggered message from the message showing the number of added
                // games.
                actions.Add(ActionPlans.Delay(2000));
                actions.Add(InfoPanel.MoreFreeGames(EventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins));
            }

            // Added on both paths, so the panel is re-enabled only after this delay following the
            // last popup or message step.
            actions.Add(ActionPlans.Delay(2000));
            actions.Add(new FuncIntervalAction(() => EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing)));

            return new SequenceInterval(actions);
        }

        /// <summary>
        /// A zero amount yields null, so no completion popup is built. Otherwise "@" in the file
        /// name is replaced by the screen's aspect string, and the amount is written into "WinText"
        /// before Initialize is called.
        /// </summary>
        protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
            if (current.FreeSpinsAmount == 0)
            {
                return null;
            }

            var json = @"sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString());

            var win = _cmp.Map["common/popups"].Load<SceneObject>(json);

            win.FindById<BitmapTextSceneObject>("WinText").Text = current.FreeSpinsAmount.ToShortenedString(6, "#,0", true);

            // Called after the text is assigned, so initialization sees the final win value.
            win.Initialize();

            return win;
        }

        /// <summary>
        /// Loads and initializes the trigger popup for the current aspect ratio from the same
        /// "common/popups" map as the other popups.
        /// </summary>
        protected SceneObject CreateTrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
            var json = @"sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString());

            var content = _cmp.Map["common/popups"].Load<SceneObject>(json);

            content.Initialize();

            return content;
        }

        /// <summary>
        /// Same as the trigger popup but loads the retriggered scene.
        /// </summary>
        protected SceneObject CreateRetrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
            var json = @"sceneBonusRetriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString());

            var content = _cmp.Map["common/popups"].Load<SceneObject>(json);

            content.Initialize();

            return content;
        }

        /// <summary>
        /// Puts the popup, wrapped in a TrippleSweetstPopup, under a new FadeSceneObject with value
        /// 0.8f, adds that to the view, and awaits the popup's "play" animation.
        /// </summary>
        protected override async System.Threading.Tasks.Task ShowPopup(SceneObject popup)
        {
            var processor = new TrippleSweetstPopup(popup);

            // fadding
            var fadeSceneObject = new FadeSceneObject(ViewContext.View.Game, 0.8f);

            ViewContext.View.AddChild(fadeSceneObject);
            fadeSceneObject.AddChild(processor);

            await popup.WaitForAnimationComplete("play");

            if (StopToken.IsCancellationRequested)
            {
                // screen is closed
                return;
            }

            // Removing the fade layer also removes the wrapped popup, because the popup was added
            // as its child.
            ViewContext.View.RemoveChild(fadeSceneObject);
        }

        /// <summary>
        /// Before the base animation runs, the anticipator sound is restarted only if its player
        /// has reached Finished; a sound that is still playing is left running. This method reads
        /// the sound model from GameEnvironment.RegularSpinSoundModel rather than
        /// GetRegularSoundModel.
        /// </summary>
        protected override AbstractIntervalAction CreateFreeSpinToMakeRequestAnimation(ClassicActionPlanBuilder apb)
        {
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                    {
                        var anticipatorSound = GameEnvironment.RegularSpinSoundModel.GetAnticipatorSound(0, 2);

                        if (anticipatorSound.Player.State == PlayerState.Finished)
                        {
                            anticipatorSound.Stop();
                            anticipatorSound.Play();
                        }
                    }),
                base.CreateFreeSpinToMakeRequestAnimation(apb)
            );
        }
    }
}
