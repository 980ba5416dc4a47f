/*
 * Sets up this game's component set by starting from the AphroditesComponents configuration. It
 * swaps in this game's action plan builder, popups, icon enumerator and icon model, drops the
 * reels effect component, and adds a jackpot component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using SOLMETOR.Areas.MachineScreen.Slots.Game1013;
using SOLMETOR.Slots.Game1013;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotComponents : AphroditesComponents
    {
        public AphroditesJackpotComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // Runs first so the Replace, Remove and Append calls below act on the component set
            // the base configuration builds.
            base.Configure();

            Replace<AphroditesActionPlanBuilderComponent, AphroditesJackpotActionPlanBuilderComponent>();
            Replace<LevelUpPopupComponent, AphroditesJackpotLevelUpPopupComponent>();
            Replace<FiveInRowPopupComponent, AphroditesJackpotFiveInRowPopupComponent>();
            Replace<LongClassicIconEnumeratorComponent, AphroditesJackpotIconEnumeratorComponent>();
            Replace<LongClassicIconModelComponent, AphroditesJackpotIconModelComponent>();
            Remove<ReelsEffectComponent>();
            Append<AphroditesJackpotJackpotComponent>();
        }
    }
}
