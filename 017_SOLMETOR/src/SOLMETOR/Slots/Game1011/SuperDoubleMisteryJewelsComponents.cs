/*
 * Assembles this slot's component set, starting from DefaultSlotComponents and swapping in its own
 * parts. Configure replaces the base reel engine, icon model, action-plan builder, reel config,
 * icon rendering, icon enumeration, game state machine, bottom panel, sound model and start-bonus
 * components with the listed implementations. It then appends free-spin animation, scatter
 * animation, reel effects and machine decorations.
 */
namespace SOLMETOR.Slots.Game1011
{
    using SOLMETOR.Areas.Machine.Components;
    using SOLMETOR.Areas.MachineScreen.Components.Animation;
    using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
    using VDS.Areas.MachineScreen;
    using VDS.Areas.MachineScreen.Components;

    internal class SuperDoubleMisteryJewelsComponents : DefaultSlotComponents
    {
        public SuperDoubleMisteryJewelsComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();
            Replace<ActionPlanBuilderComponent, ClassicActionPlanBuilderComponent>();
            Replace<ReelConfigComponent, ClassicReelConfigComponent>();
            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
            Replace<IconEnumeratorComponent, ClassicIconEnumeratorComponent>();
            Replace<GameStateMachineComponent, ClassicGameStateMachineComponent>();
            Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            Replace<ReelSoundModelComponent, SuperDoubleMisteryJewelsSoundModelComponent>();
            // These two swaps send win-sound choice through SuperDoubleMisteryJewelsSoundModel and
            // send bonus starts through the room-based controller choice in
            // SuperDoubleMisteryJewelsStartBonusGameComponent.
            Replace<StartBonusGameComponent, SuperDoubleMisteryJewelsStartBonusGameComponent>();

            Append<SuperDoubleMisteryJewelsFreeSpinAnimationComponent>();
            Append<ScatterAnimationComponent>();
            Append<ReelsEffectComponent>();
            Append<MachineDecorationsComponent>();
        }
    }
}
