/*
 * Shared base for slot animation components: it picks the spin config and reel sound model by
 * whether autospins are on, and delays a stop animation so that it starts no earlier than the spin
 * config's ContinueDuration after the spin request.
 */
using Evtero.Actions.Interval;
using ReelsEngine.BaseGame.Config;
using BRITEVEX.Machines.Slots.Components;
using BRITEVEX.Machines.Slots.Components.Actions;
using Logger = XLog.Logger;

namespace SOLMETOR.Areas.Machine.Components.Animation
{
    public abstract class AnimationComponentBase : SlotComponentBase
    {
        /// <summary>
        /// Autospins use the free-spin config; otherwise the regular one is used.
        /// </summary>
        protected ISpinConfig GetRegularSpinConfig()
        {
            return
                GameEnvironment.SlotState.IsAutospins
                    ? GameEnvironment.GameConfig.FreeSpinConfig
                    : GameEnvironment.GameConfig.RegularSpinConfig;
        }

        protected ReelsEngine.IReelSoundModel GetRegularSoundModel()
        {
            return
                GameEnvironment.SlotState.IsAutospins
                    ? GameEnvironment.FreeSpinSoundModel
                    : GameEnvironment.RegularSpinSoundModel;
        }

        public virtual AbstractIntervalAction RequestToStopRegularSpin(
            ReelsEngine.BaseGame.BaseActionPlanBuilder apb,
            BRITEVEX.Machines.Networking.Model.SpinResponseEx r, AbstractIntervalAction stopAnim, int deltaTime)
        {
            // For example, with ContinueDuration 500 and deltaTime 200, stopAnim runs after a 300
            // ms delay; with deltaTime 600 it runs at once.
            var delay = GetRegularSpinConfig().ContinueDuration;
            if (deltaTime >= delay)
                return stopAnim;
            var seriesAction = new Evtero.Actions.Interval.SequenceInterval(new DelayAction(delay - deltaTime), stopAnim);
            return seriesAction;
        }
    }
}
