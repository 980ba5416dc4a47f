/*
 * Links this slot component to the game state machine's free-spin scatter flow. On initialize it
 * subscribes to entering the Scatter state, which resumes this component's own state machine. It
 * also supplies lazily built animations for two transitions. The request to stop scatter gets
 * whatever CreateScatterEnd returns. The stop-to-scatter transition plays the retrigger-icons
 * animation, built from the response's win lines and view reels plus the regular spin,
 * anticipation and sound settings.
 */
using Evtero.Actions.Interval;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;
using ReelsEngine.BaseGame.StateMachine.Transitions;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Components.Animation
{
    class ScatterAnimationComponent : AnimationComponentBase
    {
        protected override void OnInitialize()
        {
            var gsm = GameEnvironment.GameStateMachine;
            var apb = GameEnvironment.GetActionPlanBuilder<ClassicActionPlanBuilder>();
            gsm.Scatter.ParamedEntered += OnScatterEntered;
            // The builder is fetched once here and captured by both lambdas, which receive the
            // current and previous spin responses when the transition needs its animation.
            gsm.MakeRequestToStopScatter.SetLazyAnimation((r, p) =>
            {
                return CreateScatterEnd(apb, r, p);
            });
            gsm.StopToScatter.SetLazyAnimation((r, p) =>
            {
                return apb.BuildRetriggerIconsAnimation(r.WinLines, r.ViewReels, GetRegularSpinConfig(), GameEnvironment.GameConfig.AnticipationConfig, GetRegularSoundModel(), Params.BonusIcons);
            });
        }

        /// <summary>
        /// Both responses are ignored; entering the state only resumes the machine.
        /// </summary>
        void OnScatterEntered(SpinResponseEx current, SpinResponseEx previous)
        {
            OnBeginFreeSpins();
        }

        protected void OnBeginFreeSpins()
        {
            StateMachine.Resume();
        }

        /// <summary>
        /// The default end animation is empty, so the stop-scatter transition plays nothing unless
        /// a derived component overrides this.
        /// </summary>
        protected virtual AbstractIntervalAction CreateScatterEnd(ClassicActionPlanBuilder apb,
            SpinResponseEx current, SpinResponseEx previous)
        {
            return new EmptyIntervalAction();
        }
    }
}
