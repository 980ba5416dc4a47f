/*
 * Builds the Game 1009 component set from the classic slot components. After the base
 * configuration it swaps in game-specific bottom panel and bonus start components and appends
 * WildSoundComponent.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1009;

namespace SOLMETOR.Slots.Game1009
{
    internal class SugarScullsComponents:ClassicSlotComponents
    {
        public SugarScullsComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<ClassicBottomPanelComponent, SugarScullsBottomPanelComponent>();
            Replace<StartBonusGameComponent, SugarScullsStartBonusGameComponent>();
            Append<WildSoundComponent>();
        }
    }
}
