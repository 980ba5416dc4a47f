/*
 * Assembles the WildWildWins machine from the classic slot set. It replaces seven classic
 * components with WildWildWins versions: action plan builder, spin animation, icon model, bottom
 * panel, sound model, end-spin handler and reel engine.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsComponents : ClassicSlotComponents
    {
        public WildWildWinsComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        #region Overrides of ClassicSlotComponents

        protected override void Configure()
        {
            // Runs first so each Replace finds the classic component it swaps out.
            base.Configure();
            Replace<ClassicActionPlanBuilderComponent, WildWildWinsActionPlanBuilderComponent>();
            Replace<RegularSpinAnimationComponent, WildWildWinsRegularSpinAnimationComponent>();
            Replace<ClassicIconModelComponent, WildWildWinsIconModelComponent>();
            Replace<ClassicBottomPanelComponent, WildWildWinsBottomPanelComponent>();
            Replace<ReelSoundModelComponent, WildWildWinsSoundModelComponent>();
            Replace<EndSpinCompositeEventHandlerComponent, WildWildWInsEndSpinHandlerComponent>();
            Replace<ClassicReelEngineComponent, WildWildWinsReelEngineComponent>();
        }
        protected override void Register()
        {
            // Machine decorations are appended after the base registration has run.
            base.Register();
            Append<MachineDecorationsComponent>();
        }
        #endregion
    }
}
