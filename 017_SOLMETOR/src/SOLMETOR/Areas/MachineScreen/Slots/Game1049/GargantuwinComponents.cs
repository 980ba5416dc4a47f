/*
 * Starts from the Aphrodites component set and adjusts it for Gargantuwin. The action-plan builder
 * is swapped, the level-up and five-in-row popups use the Aphrodites jackpot variants, reel
 * effects are removed and a jackpot component is appended.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1035;
using SOLMETOR.Slots.Game1013;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1049
{
    class GargantuwinComponents : AphroditesComponents
    {
        public GargantuwinComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }
        protected override void Configure()
        {
            base.Configure();
            Replace<Areas.MachineScreen.Slots.Game1013.AphroditesActionPlanBuilderComponent, GargantuwinActionPlanBuilderComponent>();


            Replace<LevelUpPopupComponent, AphroditesJackpotLevelUpPopupComponent>();
            Replace<FiveInRowPopupComponent, AphroditesJackpotFiveInRowPopupComponent>();

            Remove<ReelsEffectComponent>();

            Append<GargantuwinJackpotComponent>();
        }
    }

}
