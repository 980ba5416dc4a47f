/*
 * Assembles this slot's components on top of the classic slot set. Configure runs the base setup,
 * then swaps five classic components for game-specific ones: action plan builder, reel sounds,
 * bottom panel, icon model and bonus start.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamComponents : ClassicSlotComponents
    {

        public SparkleGlitterGleamComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            // These replacements come after base.Configure so that they override the registrations
            // it makes.
            this.Replace<ClassicActionPlanBuilderComponent, SparkleGlitterGleamActionPlanBuilderComponent>();
            this.Replace<ReelSoundModelComponent, SparkleGlitterGleamSoundModelComponent>();
            this.Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            this.Replace<ClassicIconModelComponent, SparkleGlitterGleamIconModelComponent>();
            this.Replace<StartBonusGameComponent, SparkleGlitterGleamStartBonusGameComponent>();
        }
    }
}
