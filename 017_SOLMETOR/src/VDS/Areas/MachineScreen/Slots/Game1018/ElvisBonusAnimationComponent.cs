/*
 * During autospins, pauses the start-spin sound before a bonus animation and plays it again before
 * a line animation. Both overrides build the base animation first. Only when autospins are active
 * do they wrap it in a sequence whose first step is an immediate sound call; otherwise they return
 * the base result unchanged.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace VDS.Areas.MachineScreen.Slots.Game1018
{
    class ElvisBonusAnimationComponent : BonusAnimationComponent
    {
        public ElvisBonusAnimationComponent(MachinesEventAggregator eventAggregator, StartBonusGameComponent startBonusGameComponent)
            : base(eventAggregator, startBonusGameComponent)
        {
        }

        protected override AbstractIntervalAction CreateBonusAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
        {
            var spinActions = base.CreateBonusAnimation(apb, response);
            // The autospin check runs when the animation is built, not when it plays, so a plan
            // built outside autospins gets no sound step.
            if (GameEnvironment.SlotState.IsAutospins)
            {
                return new SequenceInterval(new FuncIntervalAction(() => { GetRegularSoundModel().GetStartSpinSound().Player.Pause(); }, true),
                    spinActions);
            }
            return spinActions;
        }

        protected override AbstractIntervalAction CreateLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response, System.Func<IReelSoundModel> soundModelFactory)
        {
            var lineActions = base.CreateLineAnimation(apb, response, soundModelFactory);
            if (GameEnvironment.SlotState.IsAutospins)
            {
                return new SequenceInterval(
                    new FuncIntervalAction(() => { GetRegularSoundModel().GetStartSpinSound().Player.Play(); }, true),
                    lineActions);
            }
            return lineActions;
        }
    }
}
