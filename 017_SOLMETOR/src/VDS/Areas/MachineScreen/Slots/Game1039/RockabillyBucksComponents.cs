/*
 * Builds the Rockabilly Bucks component set from the classic slot set. Once the base configuration
 * has run, it swaps six components (icon model, reel sounds, bonus animation, bottom panel,
 * action-plan builder and bonus start) for game-specific or Disco Daze variants. It then appends
 * the Rockabilly Bucks jackpot component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using VDS.Areas.MachineScreen.Slots.Game1040;

namespace VDS.Areas.MachineScreen.Slots.Game1039
{
    class RockabillyBucksComponents : ClassicSlotComponents
    {
        public RockabillyBucksComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<ClassicIconModelComponent, RockabillyBucksModelComponent>();
            Replace<ReelSoundModelComponent, DiscoDazeSoundModelComponent>();
            Replace<BonusAnimationComponent, DiscoBonusAnimationComponent>();
            Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            Replace<ClassicActionPlanBuilderComponent, DiscoDazeActionPlanBuilderComponent>();
            Replace<StartBonusGameComponent, RockabillyBucksStartBonusGameComponent>();
          
            Append<RockabillyBucksJackpotComponent>();
        }
    }
}
