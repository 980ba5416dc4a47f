/*
 * Drives the free-spin presentation of a slot game by wiring game state machine entries to a
 * "Banner" scene object and to per-reel "ReelFrame{i}" frame states. It builds interval-action
 * sequences for free-spin line results, scatter triggers and the request-to-stop phase. The reel
 * engine reports rumble reel status changes, and the component keeps a running count of active
 * rumble reels. That count drives ducking of the start-spin sounds and a looping anticipator
 * sound. The count is reset when the slots stop. OnInitialize must run before OnDispose, because
 * the content holder released there is only obtained in OnInitialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using static ReelsEngine.BaseGame.ActionPlans;
using ReelsEngine.Systems;
using SF.Common.Utils;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.InfoPanel;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    class RumbleReelsFreespinAnimationComponent : FreeSpinAnimationComponent
    {

        private readonly IGameContentProvider _gameContentProvider;
        private readonly SF.Common.Screen.ScreenSettings _screenSettings;

        /// <summary>
        /// Content managers for this GameId, set in OnInitialize. The win popup scene is loaded
        /// through them, and they are disposed in OnDispose.
        /// </summary>
        private SF.Common.Resources.ResourceHierarchyHolder _cmp;
        /// <summary>
        /// Net number of rumble reels currently active. Status events add +1 or -1 to it, and
        /// OnSlotsStoped resets it to 0. Only the 0-to-1 and 1-to-0 transitions toggle the sound
        /// ducking.
        /// </summary>
        private int _activeRumbleReelsCount;

        public RumbleReelsFreespinAnimationComponent(VDS.Areas.MachineScreen.MachineTable machineTable,
            BRITEVEX.Machines.MachinesEventAggregator eventAggregator, UIFactory uiFactory,
            CommandFactory commandFactory, IGameContentProvider gameContentProvider,
            SF.Common.Screen.ScreenSettings screenSettings)
            : base(machineTable, eventAggregator, uiFactory, commandFactory)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _activeRumbleReelsCount = 0;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var sm = GameEnvironment.GameStateMachine;

            var apb = GameEnvironment.GetActionPlanBuilder<ClassicActionPlanBuilder>();

            // When free spins end, the banner returns to state "st_0" and every reel frame goes
            // back to its default look.
            sm.EndOfFreeSpins.ParamedEntered += (current, previous) =>
            {
                GameEnvironment.RootScene
                    .FindById<SceneObject>("Banner")
                    .PostStateMachineEvent("st_0");

                EnableReelsEffects(0);
            };
            sm.FreeSpinRecovery.ParamedEntered += (current, previous) =>
            {
                var banner = GameEnvironment.RootScene
                    .FindById<SceneObject>("Banner");

                // Posting "fs_show" and then ending that state's enter action completes the
                // banner's show animation at once, as a recovered session needs.
                banner.PostStateMachineEvent("fs_show");
                banner.StateMachine.FindStateById("fs_show")?.EnterAction.End();

                EnableReelsEffects(1);

                // The recovered free-spin winnings are published as the resumed win amount.
                EventAggregator.SetResumedWinAmount.OnNext(current.FreeSpinsAmount);
            };

            // Passes beforePopup as true, so the stop-to-end animation keeps the pre-popup
            // behaviour: it disables the bottom panel and still plays the no-win and shake paths
            // when no spins remain.
            sm.StopToEndFreeSpin.SetLazyAnimation(r =>  CreateFreeSpinAnimation(apb, r, true));

            // This subscription resets the rumble count, sound volumes and builder priority after
            // every stop.
            GameEnvironment.ReelEngine.SlotsStoped += OnSlotsStoped;


            _cmp = _gameContentProvider.GameContentManagers(GameId);
        }

        protected override void OnDispose()
        {
            _cmp.Dispose();
            base.OnDispose();
        }

        /// <summary>
        /// The state machine resumes only after the unplayed-bonus message command has finished.
        /// </summary>
        protected override async void OnFreeSpinRecoveryEntered()
        {
            var sm = GameEnvironment.GameStateMachine;

            await _showUnplayedFreeSpinsCommand.Execute(ViewContext, GameEnvironment, StopToken, Params.BonusIcons[0], "YOU HAVE AN UNPLAYED BONUS WAITING FOR YOU.");
            sm.Resume();
        }

        protected override SceneObject CreateCompletePopupSceneObject(BRITEVEX.Machines.Networking.Model.SpinResponseEx current, BRITEVEX.Machines.Networking.Model.SpinResponseEx previous)
        {
            // Zero free-spin winnings produce no completion popup.
            if (current.FreeSpinsAmount == 0)
            {
                return null;
            }

            // The '@' in the resource name is replaced by the screen's aspect string, so each
            // screen ratio loads its own popup scene.
            var scene = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            scene.FindById<BitmapTextSceneObject>("WinText").Text = current.FreeSpinsAmount.ToShortenedString(6);
            scene.Initialize();
            return scene;
        }


        /// <summary>
        /// Plays the standard free-spin plan, then lights every reel frame and shows the current
        /// spin number in the info panel.
        /// </summary>
        protected override AbstractIntervalAction CreateFreeSpinToMakeRequestAnimation(ClassicActionPlanBuilder apb)
        {
            var sm = GameEnvironment.GameStateMachine;

            return new SequenceInterval
            (
                apb.BuildFreeSpinPlan(GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.FreeSpinSoundModel, GameEnvironment.GameConfig.AnticipationConfig),
                new Evtero.Actions.FuncIntervalAction(() =>
                {
                    EnableReelsEffects(1);

                    if (sm.FreeSpin.CurrentResponse.TotalFreeSpins > 0)
                    {
                        // Counts from 1. For example, TotalFreeSpins 10 with 10 free spins still
                        // listed shows "FREE SPIN: 1".
                        var spinNumber = sm.FreeSpin.CurrentResponse.TotalFreeSpins - sm.FreeSpin.CurrentResponse.FreeSpins.Count + 1;
                        var msg = $"FREE SPIN: {spinNumber}";
                        EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(msg));
                    }
                })
            );
        }



        /// <summary>
        /// Builds the result animation for one free-spin response. beforePopup is true only on the
        /// stop-to-end path. The first free-spin response gets an empty action. A response with no
        /// winning lines, where spins remain or a popup follows, gets the info-panel message plus
        /// the configured no-win delay. Any other response gets a line animation. Depending on
        /// progress, the result may then be wrapped in a rumble pre-spin shake, and the bottom
        /// panel may be disabled first.
        /// </summary>
        private AbstractIntervalAction CreateFreeSpinAnimation(BaseActionPlanBuilder apb, BRITEVEX.Machines.Networking.Model.SpinResponseEx response, bool beforePopup)
        {

            if (response.FreeSpins.IsBegin)
            {
                return new Evtero.Actions.Interval.EmptyIntervalAction();
            }

            AbstractIntervalAction animation;
            if (response.WinLines.Count < 1 && (response.FreeSpins.Count > 0 || beforePopup))
            {
                animation = new ParallelInterval
                (
                    new Evtero.Actions.FuncIntervalAction(() =>
                    {
                        if (response.TotalFreeSpins > 0)
                        {
                            // Unlike the request-time message, this one has no +1. For example, 10
                            // total with FreeSpins.Count 7 shows "FREE SPIN: 3".
                            var spinNumber = response.TotalFreeSpins - response.FreeSpins.Count ;
                            var msg = $"FREE SPIN: {spinNumber}";
                            EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(msg));
                        }
                    }),
                    new BRITEVEX.Machines.Slots.Components.Actions.DelayAction(GameEnvironment.GameConfig.FreeSpinConfig.NoWinDelay)
                );
            }
            else
            {
                var reels = new List<SceneObject>();
                for (var i = 0; i < GameEnvironment.ReelConfig.ReelCount; i++)
                {
                    reels.Add(GameEnvironment.RootScene.FindById<SceneObject>($"ReelFrame{i}"));
                }

                // apb must be a RumbleReelsActionPlanBuilder on this path, because the as cast
                // otherwise yields null before the build call.
                var rumbleApb = apb as RumbleReelsActionPlanBuilder;

                // When no free spins remain, autospins are on and the view has reels, the autospin
                // line animation with regular sounds is used. Otherwise the free-spin line
                // animation is used, and its flag is true only for the last spin outside the popup
                // path.
                animation = (response.FreeSpins.Count == 0 && GameEnvironment.SlotState.IsAutospins && response.ViewReels.Count > 0)
                    ? rumbleApb.BuildAutoSpinsLineAnimation(response.WinLines, response.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.RegularSpinSoundModel)
                    : rumbleApb.BuildFreeSpinsLineAnimation(response.WinLines, response.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.FreeSpinSoundModel, (response.FreeSpins.Count == 0) && !beforePopup, reels);
            }
            // The shake applies once at least 3 spins have been played. For example, 10 total with
            // 6 remaining gives 4, so the shake is added when spins remain or a popup follows.
            if (response.TotalFreeSpins - response.FreeSpins.Count >= 3 && (response.FreeSpins.Count > 0 || beforePopup))
            {
                var engine = GameEnvironment.ReelEngine as RumbleReelsReelEngine;
                if (engine != null)
                {
                    var config = GetRegularSpinConfig();
                    // Its duration of int.MaxValue keeps the sequence blocked until the engine
                    // reports that the shake is complete.
                    var waitAction = new Evtero.Actions.Interval.EmptyIntervalAction(int.MaxValue);
                    // A 500 ms pause after the shake, before the sequence ends.
                    var afterAnimationWait = new Evtero.Actions.Interval.EmptyIntervalAction(500);

                    var preSpinAnimation = new Evtero.Actions.Interval.SequenceInterval
                    (
                        animation,
                        new Evtero.Actions.FuncIntervalAction(() =>
                        {
                            //block bottom panel since user shouldnt be able to click any button from  here
                            EventAggregator.DisableBottomPanel.OnNext(Evtero.Unit.Nothing);
                        }),
                        new Evtero.Actions.FuncIntervalAction(() =>
                        {
                            // Stops the regular win sound before the shake starts.
                            Sounds.Stop(GetRegularSoundModel().GetWinSound()).End();

                            Action shakeComplete = null;
                            shakeComplete = () =>
                            {
                                // The handler removes itself, so it fires only once per animation.
                                // It then shortens and ends the blocking wait, which releases the
                                // sequence.
                                engine.ShakeComplete -= shakeComplete;
                                waitAction.DurationInMilliseconds = 1;
                                waitAction.End();
                            };

                            // The handler is subscribed before any reel starts shaking, so a
                            // completion raised during the loop is not missed.
                            engine.ShakeComplete += shakeComplete;

                            for (var i = 0; i < engine.ReelConfig.ReelCount; i++)
                            {
                                // Each reel shakes vertically at one third of the regular spin
                                // speed. For example, SpinSpeed 30 gives 10.
                                engine.StartPreSpinShake(i, new Evtero.Vector2D(0, config.SpinSpeed / 3f));
                            }
                        }),
                        waitAction,
                        afterAnimationWait
                    );
                    animation = preSpinAnimation;
                }
            }
            if (beforePopup)
            {
                // On the popup path the bottom panel is disabled before anything else plays.
                animation = new Evtero.Actions.Interval.SequenceInterval
                    (
                    new Evtero.Actions.FuncIntervalAction(() =>
                    {
                        //block bottom panel since user shouldnt be able to click any button from  here
                        EventAggregator.DisableBottomPanel.OnNext(Evtero.Unit.Nothing);
                    }),
                    animation
                    );
            }
            return animation;
        }

        protected override AbstractIntervalAction CreateFreeSpinAnimation(BaseActionPlanBuilder apb, BRITEVEX.Machines.Networking.Model.SpinResponseEx response)
        {
            return CreateFreeSpinAnimation(apb, response, false);
        }

        /// <summary>
        /// Disables the bottom panel and shows the banner, plays the base scatter animation, and
        /// then lights the frames. In parallel, the reel frames get a staggered animation.
        /// </summary>
        protected override AbstractIntervalAction CreateScatterAnimation(BaseActionPlanBuilder apb, BRITEVEX.Machines.Networking.Model.SpinResponseEx current, BRITEVEX.Machines.Networking.Model.SpinResponseEx previous)
        {
            var banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");
            var standardAnim = base.CreateScatterAnimation(apb, current, previous);
            var scatterAnim = new Evtero.Actions.Interval.SequenceInterval
            (
                new Evtero.Actions.FuncIntervalAction(() =>
                {
                    //block bottom panel since user shouldnt be able to click any button from  here
                    EventAggregator.DisableBottomPanel.OnNext(Evtero.Unit.Nothing);
                    banner.PostStateMachineEvent("fs_show");
                }),
                standardAnim,
                new Evtero.Actions.FuncIntervalAction(() =>
                {
                    EnableReelsEffects(1);
                })
            );


            return new Evtero.Actions.Interval.ParallelInterval(scatterAnim, ReelsEffectsAnimation());
        }

        /// <summary>
        /// Sets every reel frame to a look chosen by type. Type 0 is the default frame. Type 1 is
        /// the lighted frame, with its enter action ended at once. Type 2 is the free-spin frame.
        /// Any other type changes nothing. When the stop token is cancelled the method does
        /// nothing, so late callbacks leave the scene untouched.
        /// </summary>
        private void EnableReelsEffects(int type)
        {
            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            for (var i = 0; i < GameEnvironment.ReelConfig.ReelCount; i++)
            {
                var reelEffect = GameEnvironment.RootScene.FindById<SceneObject>($"ReelFrame{i}");
                switch (type)
                {
                    case 0:
                        reelEffect.PostStateMachineEvent("default_frame");
                        break;

                    case 1:
                        reelEffect.PostStateMachineEvent("lighted_frame");
                        var state = reelEffect.StateMachine.FindStateById("lighted_frame");
                        state?.EnterAction.End();
                        break;

                    case 2:
                        reelEffect.PostStateMachineEvent("fs_frame");
                        break;
                }
            }
        }

        /// <summary>
        /// Posts "animation_frame" to each reel frame in turn, with 100 between neighbours. For
        /// example, 5 reels give 5 posts and 4 gaps, so the last frame starts 400 after the first.
        /// </summary>
        private AbstractIntervalAction ReelsEffectsAnimation()
        {
            var anim = new List<AbstractIntervalAction>();
            var scene = GameEnvironment.RootScene;
            var count = GameEnvironment.ReelConfig.ReelCount;
            for (var i = 0; i < count; ++i)
            {
                // reelEffect is declared inside the loop, so each lambda captures its own frame.
                var reelEffect = scene.FindById<SceneObject>($"ReelFrame{i}");
                anim.Add(new Evtero.Actions.FuncIntervalAction(() => reelEffect.PostStateMachineEvent("animation_frame")));
                if (i < count - 1)
                {
                    anim.Add(new Evtero.Actions.Interval.EmptyIntervalAction(100));
                }
            }

            return new Evtero.Actions.Interval.SequenceInterval(anim);
        }

        /// <summary>
        /// Enables rumble priority on the builder; OnSlotsStoped disables it again. The engine
        /// receives the current view's rumble icons, and status changes are observed only while the
        /// base request-to-stop animation runs. After that the handler is removed and every frame
        /// is lit.
        /// </summary>
        protected override AbstractIntervalAction MakeRequestToStopFreeSpinsAnimation(BaseActionPlanBuilder apb, BRITEVEX.Machines.Networking.Model.SpinResponseEx current, BRITEVEX.Machines.Networking.Model.SpinResponseEx previous)
        {
            (apb as RumbleReelsActionPlanBuilder)?.SetPriorityEnable(true);

            return new SequenceInterval
            (
                new Evtero.Actions.FuncIntervalAction(() =>
                {
                    var engine = GameEnvironment.ReelEngine as RumbleReelsReelEngine;
                    if (engine != null)
                    {
                        engine.UpdateRumbleIconsInfo(current.ViewReels);

                        engine.RumbleReelStatusChange += OnRumbleReelStatusChange;
                    }
                }),
                base.MakeRequestToStopFreeSpinsAnimation(apb, current, previous),
                new Evtero.Actions.FuncIntervalAction(() =>
                {
                    var engine = GameEnvironment.ReelEngine as RumbleReelsReelEngine;
                    if (engine != null)
                    {
                        engine.RumbleReelStatusChange -= OnRumbleReelStatusChange;
                    }
                    EnableReelsEffects(1);
                })
            );
        }

        /// <summary>
        /// Called by the engine with status +1 when a rumble reel activates and -1 when it
        /// deactivates. The first activation ducks both start-spin sounds to 0.2 and loops
        /// anticipator sound 1. The deactivation that brings the count from 1 to 0 stops the
        /// anticipator and restores full volume. The reel's own frame switches to the free-spin
        /// look on activation and back to lighted on deactivation.
        /// </summary>
        private void OnRumbleReelStatusChange(int reel, int status)
        {
            if (_activeRumbleReelsCount == 0 && status == 1)
            {
                var sound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
                var freeSpinsound = GameEnvironment.FreeSpinSoundModel.GetStartSpinSound();

                sound.Player.Volume = 0.2f;
                freeSpinsound.Player.Volume = 0.2f;

                var anticipator = GameEnvironment.RegularSpinSoundModel.GetAnticipatorSound(1);
                anticipator.Loop = true;
                anticipator.Play();
            }
            else if (_activeRumbleReelsCount == 1 && status == -1)
            {
                var sound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
                var freeSpinsound = GameEnvironment.FreeSpinSoundModel.GetStartSpinSound();


                var anticipator = GameEnvironment.RegularSpinSoundModel.GetAnticipatorSound(1);
                anticipator.Stop();

                sound.Player.Volume = 1;
                freeSpinsound.Player.Volume = 1;
            }

            if (status == 1)
            {
                GameEnvironment.RootScene
                    .FindById<SceneObject>($"ReelFrame{reel}")
                    .PostStateMachineEvent("fs_frame");
            }
            else if (status == -1)
            {
                var scene = GameEnvironment.RootScene
                    .FindById<SceneObject>($"ReelFrame{reel}");
                scene.PostStateMachineEvent("lighted_frame");

                scene.StateMachine.FindStateById("lighted_frame")?.EnterAction.End();
            }

            // The count is updated after the checks above, so they see the value from before this
            // event.
            _activeRumbleReelsCount += status;
        }

        /// <summary>
        /// Puts the sound and priority state back to normal even if a spin stops while rumble reels
        /// are still counted active.
        /// </summary>
        private void OnSlotsStoped()
        {
            _activeRumbleReelsCount = 0;

            var sound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
            var freeSpinsound = GameEnvironment.FreeSpinSoundModel.GetStartSpinSound();

            var anticipator = GameEnvironment.RegularSpinSoundModel.GetAnticipatorSound(1);
            anticipator.Stop();

            sound.Player.Volume = 1;
            freeSpinsound.Player.Volume = 1;

            GameEnvironment.GetActionPlanBuilder<RumbleReelsActionPlanBuilder>().SetPriorityEnable(false);
        }
    }
}
