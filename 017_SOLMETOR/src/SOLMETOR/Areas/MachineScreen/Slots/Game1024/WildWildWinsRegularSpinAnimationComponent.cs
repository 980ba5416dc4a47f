/*
 * Routes each spin's win display for WildWildWins respins. At initialisation, the init-to-idle
 * transition gets a lazily built animation that restores a pending respin from the start-game
 * response. A regular spin with respins uses BuildRespinWinAnimation, which fires the next spin
 * itself. An auto-spin with respins only prepends the flag-setting action to the base animation.
 * Both respin paths need the builder to be a WildWildWinsActionPlanBuilder; otherwise the classic
 * handling is used.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using Evtero.Actions.Interval;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsRegularSpinAnimationComponent : RegularSpinAnimationComponent
    {
        public WildWildWinsRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        #region Overrides of RegularSpinAnimationComponent

        protected override void OnInitialize()
        {
            base.OnInitialize();
            var engine = GameEnvironment.GameStateMachine;

            var apb = GameEnvironment.GetActionPlanBuilder<WildWildWinsActionPlanBuilder>();

            // The lambda runs at the transition, so StartGameResponse is read then. With
            // RespinCount above 0 the restore waits 500 ms and fires Spin; otherwise an empty
            // action is returned.
            engine.InitToIdle.SetLazyAnimation(() =>
            {
                AbstractIntervalAction result = new EmptyIntervalAction();
                if (StartGameResponse.RespinCount > 0)
                    result = apb.BuildRespinRestore();
                return result;
            });
        }

        protected override AbstractIntervalAction CreateLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response, System.Func<IReelSoundModel> soundModelFactory)
        {
            var wildWildWinsActionPlanBuilder = apb as WildWildWinsActionPlanBuilder;
            // Default for a non-respin spin with no winning line: the no-win message built from
            // CurrentLines and the current bet value.
            AbstractIntervalAction actionPlan = SOLMETOR.Areas.Machine.Reels.ClassicActionPlans.InfoPanel.NoWin(_eventAggregator, _betManager.CurrentLines, _betManager.CurrentBet.Value);
            // A response with respins but a builder of a different type is treated as a normal
            // spin.
            if (response.RespinCount == 0 || wildWildWinsActionPlanBuilder == null)
            {
                if (response.WinLines.Count > 0)
                {
                    actionPlan =
                        apb.BuildRegularLineAnimation(response.WinLines, response.ViewReels, GetRegularSpinConfig(),
                            soundModelFactory());
                }
            }
            else
            {
                // Only RespinCount decides this branch, so the respin animation is built whether
                // or not WinLines has entries.
                actionPlan = wildWildWinsActionPlanBuilder.BuildRespinWinAnimation(response.WinLines, response.ViewReels,
                    soundModelFactory());
            }
            return actionPlan;
        }

        protected override AbstractIntervalAction CreateAutoSpinsLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response, System.Func<IReelSoundModel> soundModelFactory)
        {
            var wildWildWinsActionPlanBuilder = apb as WildWildWinsActionPlanBuilder;
            AbstractIntervalAction actionPlan = base.CreateAutoSpinsLineAnimation(apb, response, soundModelFactory);
            if (response.RespinCount>0 && wildWildWinsActionPlanBuilder!=null)
            {
                // Prepending makes _respinExist true before the base animation runs; no Spin event
                // is fired on this path.
                actionPlan = new SequenceInterval(wildWildWinsActionPlanBuilder.RespinActivateAction(), actionPlan);
            }
            return actionPlan;
        }

        #endregion
    }
}
