/*
 * Configures the respin slot by starting from the classic component set and swapping in respin
 * versions. It replaces the spin animation, reel engine, action plan builder, bottom panel,
 * balance and sound model, and uses long-icon versions of the icon enumerator, reel config and
 * icon model. These pieces depend on one another: the builder needs the respin balance component,
 * the animation needs the respin builder, and the builder casts to the respin engine.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinComponents : ClassicSlotComponents
    {
        public WildWildRespinComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();

            this.Replace<RegularSpinAnimationComponent, WildWildRespinRegularSpinAnimationComponent>();
            this.Replace<ClassicReelEngineComponent, WildWildRespinReelEngineComponent>();
            this.Replace<ClassicActionPlanBuilderComponent, WildWildRespinActionPlanBuilderComponent>();
            this.Replace<ClassicBottomPanelComponent, WildWildRespinBottomPanelComponent>();
            this.Replace<BalanceComponent, WildWildRespinBalanceComponent>();
            this.Replace<ReelSoundModelComponent, WildWildRespinSoundModelComponent>();

            this.Replace<ClassicIconEnumeratorComponent, WildWildRespinIconEnumeratorComponent>();
            this.Replace<ClassicReelConfigComponent, LongClassicReelConfigComponent>();
            this.Replace<ClassicIconModelComponent, LongClassicIconModelComponent>();
        }
    }
}
