/*
 * Scatter-retrigger ending for game 1041. It runs the anticipation check for the current reels in
 * parallel with a timed info-panel sequence. That sequence disables the bottom panel, announces
 * the retrigger and the number of added free games, then enables the bottom panel again.
 */
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using SOLMETOR.Areas.MachineScreen.Components.Animation;
using Evtero;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame.Config;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    class MidNightScatterAnimationComponent : ScatterAnimationComponent
    {
        readonly MachinesEventAggregator _eventAggregator;

        public MidNightScatterAnimationComponent(MachinesEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Both branches are built here and returned as one parallel interval. Nothing plays until
        /// the caller runs it.
        /// </summary>
        protected override AbstractIntervalAction CreateScatterEnd(ClassicActionPlanBuilder apb,
            SpinResponseEx current,
            SpinResponseEx previous)
        {
            // Anticipation uses the game config together with the regular spin config and sound
            // model from the base component.
            var anticipationAnim =
                apb.CheckAnticipationsBehavior(current.ViewReels, GameEnvironment.GameConfig.AnticipationConfig, GetRegularSpinConfig(),
                    GetRegularSoundModel());

            var resultBuilder = new SequenceBuilder();

            // The messages are spaced by three 2000 ms delays, so the bottom panel stays disabled
            // for at least 6000 ms. The added count is current minus previous total free spins:
            // for example, 15 - 10 = 5.
            resultBuilder.Action(() => _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing))
                .Delay(2000)
                .Run(InfoPanel.FreeGamesRetriggered(_eventAggregator))
                .Delay(2000)
                .Run(InfoPanel.MoreFreeGames(_eventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins))
                .Delay(2000)
                .Action(() => _eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing));

            // The anticipation action is wrapped in its own sequence so it can sit beside the
            // message sequence in the parallel interval.
            var anticipatorResult = new SequenceBuilder()
                .Run(anticipationAnim);

            return new ParallelInterval(anticipatorResult.SequenceInterval, resultBuilder.SequenceInterval);
        }
    }
}
