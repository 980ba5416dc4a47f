/*
 * Assembles this slot's components by taking the classic set and replacing ten of them with
 * WinterWins versions. The replacements cover the state machine, icon enumeration, reel config,
 * reel engine, popup, both icon render objects, action plans, icon model and sounds.
 */
using SOLMETOR.Areas.Machine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsSlotComponents : ClassicSlotComponents
    {
        public WinterWinsSlotComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // The replacements come after base.Configure, so they apply on top of what the base
            // set up.
            base.Configure();

            Replace<ClassicGameStateMachineComponent, WinterWinsStateMachineComponent>();
            Replace<ClassicIconEnumeratorComponent, WinterWinsIconEnumeratorComponent>();
            Replace<ClassicReelConfigComponent, WinterWinsReelConfigComponent>();
            Replace<ClassicReelEngineComponent, WinterWinsReelEngineComponent>();
            Replace<FiveInRowPopupComponent, WinterWinsFiveInRowPopupComponent>();
            Replace<ClassicIconRenderObjectComponent, WinterWinsIconRenderObjectComponent>();
            Replace<ClassicAnimIconRenderObjectComponent, WinterWinsAnimIconRenderObjectComponent>();
            Replace<ClassicActionPlanBuilderComponent, WinterWinsActionPlanBuilderComponent>();
            Replace<ClassicIconModelComponent, WinterWinsIconModelComponent>();
            Replace<ReelSoundModelComponent, WinterWinsSoundModelComponent>();
        }
    }
}
