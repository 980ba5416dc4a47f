/*
 * Configures this game on top of the classic slot set. It swaps in its own action plan builder and
 * the long-icon versions of the reel config, icon enumerator, reel engine, state machine and icon
 * model, then appends the machine decorations component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using SOLMETOR.Areas.MachineScreen.Slots.Game1013;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1013
{
    class AphroditesComponents : ClassicSlotComponents
    {
        public AphroditesComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<ClassicActionPlanBuilderComponent, AphroditesActionPlanBuilderComponent>();
            Replace<ClassicReelConfigComponent, LongClassicReelConfigComponent>();
            Replace<ClassicIconEnumeratorComponent, LongClassicIconEnumeratorComponent>();
            Replace<ClassicReelEngineComponent, LongClassicReelEngineComponent>();
            Replace<ClassicGameStateMachineComponent, LongClassicStateMachineComponent>();
            Replace<ClassicIconModelComponent, LongClassicIconModelComponent>();
            Append<MachineDecorationsComponent>();
        }
    }
}
