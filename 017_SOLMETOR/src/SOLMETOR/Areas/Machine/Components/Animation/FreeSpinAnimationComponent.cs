/*
 * Hooks free-spin and gift-spin presentation into the shared game state machine. During
 * initialization it attaches lazily built animations to transitions such as start spin, stop, line
 * display and scatter, plus actions on the begin and end states. Each one is built by the
 * ClassicActionPlanBuilder with either the free-spin, gift-spin or regular spin config and sound
 * model. The recovery and completion handlers do awaited UI work and then resume the state
 * machine. Subclasses supply the completion popup. The scatter-message handler is attached only
 * between OnStart and OnStop, while the other hooks are attached once in OnInitialize.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components.Actions;
using BRITEVEX.Shared;
using BRITEVEX.Shared.InfoPanel;
using SOLMETOR.Areas.MachineScreen.Slots;
using SOLMETOR.Areas.MachineScreen.Bonus;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using Evtero.Ext;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;
using Evtero.Components;
using SF.Common.UI;
using SF.Common.Utils;
using Core;
using ReelsEngine.BaseGame;
using UI.Common;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.Machine.Components.Animation
{
    internal abstract class FreeSpinAnimationComponent : AnimationComponentBase
    {
        private readonly MachineTable _machineTable;
        protected readonly MachinesEventAggregator EventAggregator;
        private readonly UIFactory _uiFactory;
        private readonly ShareBonusCommand _shareBonusCommand;
        protected readonly ShowUnplayedFreeSpinsCommand _showUnplayedFreeSpinsCommand;
        private readonly EndBonusCommand _endBonusCommand;

        public FreeSpinAnimationComponent(MachineTable machineTable,
            MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory)
        {
            _machineTable = machineTable;
            EventAggregator = eventAggregator;
            _uiFactory = uiFactory;
            _endBonusCommand = commandFactory.Get<EndBonusCommand>();
            _showUnplayedFreeSpinsCommand = commandFactory.Get<ShowUnplayedFreeSpinsCommand>();
        }

        /// <summary>
        /// Set in OnInitialize; OnStart and OnStop subscribe through it, so initialization has to
        /// run before them.
        /// </summary>
        private GameStateMachine<SpinResponseEx> sm;

        /// <summary>
        /// A null result skips the popup entirely, and OnSpinsComplete goes straight to the
        /// end-bonus command.
        /// </summary>
        protected abstract SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous);

        protected override void OnInitialize()
        {
            sm = GameEnvironment.GameStateMachine;
            var apb =
                GameEnvironment.GetActionPlanBuilder<ClassicActionPlanBuilder>();
            sm.FreeSpinToMakeRequest.SetLazyAnimation(() => CreateFreeSpinToMakeRequestAnimation(apb));
            sm.FreeSpinRecovery.Entered += OnFreeSpinRecoveryEntered;

            // Captured by both lambdas below and reset each time MakeRequest is entering. The stop
            // animation then gets the elapsed request time, for example 350 if the request began
            // 350 ms before the stop animation is built.
            var time = DateTime.Now;
            sm.MakeRequest.Entering += () => { time = DateTime.Now; };
            sm.MakeRequestToStopFreeSpin.SetLazyAnimation(
                (c, p) =>
                    RequestToStopRegularSpin(apb, c,
                        MakeRequestToStopFreeSpinsAnimation(apb, c, p),
                        (int) (DateTime.Now - time).TotalMilliseconds));
            sm.StopToFreeSpin.SetLazyAnimation(r => CreateFreeSpinAnimation(apb, r));
            sm.StopToBeginGiftSpin.SetLazyAnimation(r => CreateFreeSpinAnimation(apb, r));
            // OnEndFreeSpins is called once here, so the same action instance is reused on every
            // entry rather than rebuilt.
            sm.EndOfFreeSpins.EnterAction = OnEndFreeSpins();

            // The scatter animation plays on the stop that leads into free spins, using the
            // regular sound model.
            sm.StopToBeginFreeSpin.SetLazyAnimation((c, p) => CreateScatterAnimation(apb, c, p));
            // The stop that begins free spins still uses regular spin config and sound, because
            // the reels were spun as a regular spin.
            sm.MakeRequestToStopBeginFreeSpin.SetLazyAnimation(r =>
                apb.CheckAnticipationsBehavior(r.ViewReels,
                    GameEnvironment.GameConfig.AnticipationConfig, GetRegularSpinConfig(),
                    GetRegularSoundModel()));
            // Unlike the free-spin begin stop, the gift begin stop builds a plain stop plan
            // without the anticipation check.
            sm.MakeRequestToStopBeginGift.SetLazyAnimation(r =>
                apb.BuildStopRegularSpinPlan(r.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig,
                    GameEnvironment.FreeSpinSoundModel));

            // Gift spins use their own GiftSpinConfig but share the free-spin sound model.
            sm.GiftSpinToMakeRequest.SetLazyAnimation(() => CreateStartSpinAnimation(apb, GameEnvironment.GameConfig.GiftSpinConfig));
            sm.MakeRequestToStopGift.SetLazyAnimation(r =>
                apb.CheckAnticipationsBehavior(r.ViewReels,
                    GameEnvironment.GameConfig.AnticipationConfig, GameEnvironment.GameConfig.GiftSpinConfig,
                    GameEnvironment.FreeSpinSoundModel));

            sm.BonusToBeginFreeSpin.SetLazyAnimation(r => CreateFreeSpinAnimation(apb, r));
            sm.StopToGiftSpin.SetLazyAnimation(r => CreateGiftFreeSpinAnimation(apb, r));

            sm.StopToEndGiftFreeSpin.SetLazyAnimation(r => CreateGiftFreeSpinAnimation(apb, r));

            sm.BeginFreeSpins.EnterAction = new FuncIntervalAction(OnBeginFreeSpins);
            // Runs after EndOfFreeSpins is entered. The EnterAction set above hides the lines on
            // the same state.
            sm.EndOfFreeSpins.ParamedEntered += OnSpinsComplete;
            sm.EndFreeSpinToIdle.SetLazyAnimation(r => CreateFreeSpinAnimation(apb, r));
        }

        protected override void OnStart()
        {
            // Detached in OnStop with the same delegate, so repeated start and stop cycles do not
            // stack handlers.
            sm.BeginFreeSpins.ParamedEntering += OnShowScatterMessage;
        }

        protected override void OnStop()
        {
            sm.BeginFreeSpins.ParamedEntering -= OnShowScatterMessage;
        }

        protected void OnShowScatterMessage(SpinResponseEx current, SpinResponseEx previous)
        {
            // Wins whose absolute value is below 0.01 count as zero, for example 0.005 shows
            // nothing.
            if (Math.Abs(current.WinAmount) < 0.01) return;
            
            var message = Params.SlotInfoMessage;
            var scatterIcons = Params.ScatterIcons;

            // Cast throws if any win line is not a ClassicLine.
            var winLines = ((SpinResponse) current).WinLines.Cast<ClassicLine>().ToList();
            var viewReels = ((SpinResponse) current).ViewReels;
            var scatterLines = winLines.Where(wl => wl.IsScater).ToList();
            if (scatterLines.Count > 0)
            {
                // The message needs non-empty text and a non-empty scatter icon list. Every icon
                // position of the first scatter line must also resolve, through the reel engine
                // and view reels, to an icon in that list. The text is formatted with the
                // shortened win amount.
                if (!string.IsNullOrEmpty(message?.WildLineText) && scatterIcons.Count > 0 &&
                    scatterLines.First().IconsIndexes.All(iconId => scatterIcons.Contains(
                            ClassicActionPlanBuilder.GetIconIndex(GameEnvironment.ReelEngine, viewReels, iconId))))
                {
                    EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(string.Format(message.WildLineText,
                        current.WinAmount.ToShortenedString())));
                }
            }
        }

        protected virtual void OnBeginFreeSpins()
        {
            // The begin state resumes the machine as soon as it is entered; subclasses can
            // override this to delay it.
            StateMachine.Resume();
        }

        protected virtual AbstractIntervalAction OnEndFreeSpins()
        {
            // The plan builder is fetched again here rather than captured, because this runs
            // during OnInitialize.
            return new FuncIntervalAction(GameEnvironment.GetActionPlanBuilder<ClassicActionPlanBuilder>().HideAllLines);
        }

        protected virtual async void OnFreeSpinRecoveryEntered()
        {
            var sm = GameEnvironment.GameStateMachine;
            var count = sm.FreeSpinRecovery.CurrentResponse.FreeSpins.Count;
            var amount = sm.FreeSpinRecovery.CurrentResponse.FreeSpinsAmount;
            // The forced win amount is published before the unplayed-spins display, so the total
            // is already shown while it plays.
            EventAggregator.SetForcedWinAmount.OnNext(amount);
            await _showUnplayedFreeSpinsCommand.Execute(ViewContext,StopToken, count);
            // Resumes the machine only after the command finishes or the stop token ends it.
            sm.Resume();
        }

        protected virtual async void OnSpinsComplete(SpinResponseEx current, SpinResponseEx previous)
        {
            // Panels stay hidden and disabled through the popup and the end-bonus command, and are
            // re-enabled just before resuming.
            EventAggregator.HideInfoPanel.OnNext(Unit.Nothing);
            EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);

            var popup = CreateCompletePopupSceneObject(current, previous);

            if (popup is object)
            {
                await ShowPopup(popup);
                // The popup is disposed after ShowPopup has removed it from the canvas.
                popup.Dispose();
            }
 
            // The as-cast yields null when the regular sound model is not a
            // SOLMETORReelSoundModel.
            await _endBonusCommand.Execute(ViewContext, StopToken, GameEnvironment,
                GetRegularSoundModel() as SOLMETORReelSoundModel, this, current.FreeSpinsAmount, GameId, GameId.ToString());
            EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
            StateMachine.Resume();
        }

        protected virtual async Task ShowPopup(SceneObject popup)
        {
            Canvas.AddChild(popup);
            // The popup stays on the canvas for 2000 on the game timer driven by the canvas frame
            // pulse, then it is removed.
            await GameTimer.Wait(2000, Canvas.FramePulse);
            Canvas.RemoveChild(popup);
        }

        protected virtual AbstractIntervalAction CreateFreeSpinToMakeRequestAnimation(
            ClassicActionPlanBuilder apb)
        {
            var sm = GameEnvironment.GameStateMachine;
            // The spin plan runs first, and the counter text is updated only after it completes.
            return new SequenceInterval(
                apb.BuildFreeSpinPlan(
                    GameEnvironment.GameConfig.FreeSpinConfig,
                    GameEnvironment.FreeSpinSoundModel,
                    GameEnvironment.GameConfig.AnticipationConfig), new FuncIntervalAction(() =>
                {
                    // With TotalFreeSpins 10 and Count 3 the panel reads "FREE GAMES: 3/10". When
                    // TotalFreeSpins is 0 it reads "FREE GAMES: 3".
                    var text = sm.FreeSpin.CurrentResponse.TotalFreeSpins > 0
                        ? $"FREE GAMES: {sm.FreeSpin.CurrentResponse.FreeSpins.Count}/{sm.FreeSpin.CurrentResponse.TotalFreeSpins}"
                        : $"FREE GAMES: {sm.FreeSpin.CurrentResponse.FreeSpins.Count}";
                    EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(text));
                }));
        }

        protected virtual AbstractIntervalAction CreateStartSpinAnimation(BaseActionPlanBuilder apb,
            ISpinConfig spinConfig)
        {
            return apb.BuildStartSpinPlan(spinConfig,
                GameEnvironment.FreeSpinSoundModel, GameEnvironment.GameConfig.AnticipationConfig);
        }

        protected virtual AbstractIntervalAction CreateFreeSpinAnimation(BaseActionPlanBuilder apb,
            SpinResponseEx response)
        {
            // The response that starts free spins plays no line animation here.
            if (response.FreeSpins.IsBegin) return new EmptyIntervalAction();

            // No win lines and spins remaining: the counter updates while the configured no-win
            // delay runs in parallel.
            if (response.WinLines.Count < 1 && response.FreeSpins.Count > 0)
                return new ParallelInterval(
                    new FuncIntervalAction(
                        () =>
                        {
                            var text = response.TotalFreeSpins > 0
                                ? $"FREE GAMES: {response.FreeSpins.Count}/{response.TotalFreeSpins}"
                                : $"FREE GAMES: {response.FreeSpins.Count}";
                            EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(text));
                        }), new DelayAction(GameEnvironment.GameConfig.FreeSpinConfig.NoWinDelay));

            // Count 0 marks the final free spin. In autospin mode with reels present, it uses the
            // autospin line animation with regular sound. Otherwise it uses the free-spin line
            // animation, flagged as last when Count is 0.
            return response.FreeSpins.Count == 0 && GameEnvironment.SlotState.IsAutospins &&
                   response.ViewReels.Count > 0
                ? apb.BuildAutoSpinsLineAnimation(response.WinLines, response.ViewReels,
                    GameEnvironment.GameConfig.FreeSpinConfig,
                    GameEnvironment.RegularSpinSoundModel)
                : apb.BuildFreeSpinsLineAnimation(response.WinLines, response.ViewReels,
                    GameEnvironment.GameConfig.FreeSpinConfig,
                    GameEnvironment.FreeSpinSoundModel, response.FreeSpins.Count == 0);
        }

        protected virtual AbstractIntervalAction CreateScatterAnimation(
            BaseActionPlanBuilder apb, SpinResponseEx current,
            SpinResponseEx previous)
        {
            return apb.BuildScatterLineAnimation(current.WinLines, current.ViewReels,
                GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.GameConfig.AnticipationConfig,
                GetRegularSoundModel());
        }

        protected virtual AbstractIntervalAction CreateGiftFreeSpinAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
        {
            // Gift spins never pass the last-spin flag.
            return apb.BuildFreeSpinsLineAnimation(response.WinLines, response.ViewReels,
                GameEnvironment.GameConfig.GiftSpinConfig,
                GameEnvironment.FreeSpinSoundModel, false);
        }

        protected virtual AbstractIntervalAction MakeRequestToStopFreeSpinsAnimation(BaseActionPlanBuilder apb,
            SpinResponseEx current, SpinResponseEx previous)
        {
            // An uninterrupted run keeps free-spin config and sound for anticipation. Otherwise it
            // falls back to the regular spin config and sound.
            if (FreeSpinWasNotInterrupted(current, previous))
                return apb.CheckAnticipationsBehavior(current.ViewReels,
                    GameEnvironment.GameConfig.AnticipationConfig, GameEnvironment.GameConfig.FreeSpinConfig,
                    GameEnvironment.FreeSpinSoundModel);
            return apb.CheckAnticipationsBehavior(current.ViewReels,
                GameEnvironment.GameConfig.AnticipationConfig, GetRegularSpinConfig(),
                GetRegularSoundModel());
        }

        protected bool FreeSpinWasNotInterrupted(SpinResponseEx current, SpinResponseEx previous)
        {
            // True when previous had spins left, or when previous had none and current begins free
            // spins. With a null previous it is false, as it is when previous has 0 and current is
            // not a begin.
            return previous != null && ((previous.FreeSpins.Count == 0 && current.FreeSpins.IsBegin) ||
                                        previous.FreeSpins.Count > 0);
        }
    }
}
