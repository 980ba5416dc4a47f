/*
 * Subclasses the bonus animation component without adding behaviour, passing the event aggregator
 * and start-bonus component straight to the base constructor.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using BRITEVEX.Machines;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoBonusAnimationComponent : BonusAnimationComponent
    {
        public DiscoBonusAnimationComponent(MachinesEventAggregator eventAggregator, StartBonusGameComponent startBonusGameComponent)
            : base(eventAggregator, startBonusGameComponent)
        {
        }
    }
}
