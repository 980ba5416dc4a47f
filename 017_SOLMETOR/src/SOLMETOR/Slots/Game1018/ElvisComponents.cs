/*
 * Sets up this game's component set by running the classic configuration and then swapping six
 * classic components for game-specific ones. These cover action plans, reel sounds, the bottom
 * panel, icon model, bonus animation and bonus start.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using VDS.Areas.MachineScreen.Slots.Game1018;

namespace SOLMETOR.Slots.Game1018 {
    internal class ElvisComponents: ClassicSlotComponents {
        public ElvisComponents(ComponentFactory controllerContext)
            : base(controllerContext) {
        }

        protected override void Configure()
        {
            // The base set is configured first; each Replace then swaps a registered classic type
            // for the type given second.
            base.Configure();

            this.Replace<ClassicActionPlanBuilderComponent, ElvisActionPlanBuilderComponent>();
            this.Replace<ReelSoundModelComponent, ElvisSoundModelComponent>();
            // The bottom panel uses the Heist type rather than an Elvis one.
            this.Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            this.Replace<ClassicIconModelComponent, ElvisIconModelComponent>();
            this.Replace<BonusAnimationComponent, ElvisBonusAnimationComponent>();
            this.Replace<StartBonusGameComponent, ElvisStartBonusGameComponent>();
        }

    }
}
