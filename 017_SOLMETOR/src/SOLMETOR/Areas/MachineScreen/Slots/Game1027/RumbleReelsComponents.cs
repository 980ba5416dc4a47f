/*
 * Builds the component set for this slot game by starting from the classic slot components,
 * swapping eight of them for game-specific versions and adding a freespin animation component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1027.StateMachine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsComponents : ClassicSlotComponents
    {
        public RumbleReelsComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // The base set-up runs first, so the replacements and the append apply on top of the
            // classic configuration.
            base.Configure();
            Replace<ClassicReelEngineComponent, RumbleReelsReelEngineComponent>();
            Replace<ClassicActionPlanBuilderComponent, RumbleReelsActionPlanBuilderComponent>();
            Replace<WelcomeSoundComponent, RumbleReelsWelcomeSoundComponent>();
            Replace<ReelSoundModelComponent, RumbleReelsSoundModelComponent>();
            Replace<ClassicGameStateMachineComponent, RumbleReelsStateMachineComponent>();
            Replace<ClassicIconModelComponent, RumbleReelsIconModelComponent>();
            Replace<ClassicIconEnumeratorComponent, RumbleReelsIconEnumeratorComponent>();
            Replace<ClassicReelConfigComponent, RumbleReelsReelConfigComponent>();
            Append<RumbleReelsFreespinAnimationComponent>();
        }
    }
}
