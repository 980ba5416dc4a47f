/*
 * Sets up the Rapid Fire slot. It swaps the reel engine, icon, action-plan, reel-config, render,
 * popup, bottom-panel and bonus-start components for classic or game-specific versions. It then
 * adds free-spin, scatter, reel-effect and bet-change components.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1003;
using SF.Common.Controllers;
using BRITEVEX.Machines;

namespace SOLMETOR.Slots.Game1003
{
    using VDS.Areas.MachineScreen.Components;

    class RapidFireComponents : DefaultSlotComponents
    {
        public RapidFireComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // Unlike DoubleJewelsComponents, this override does not call base.Configure before its
            // replacements.
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();
            Replace<ActionPlanBuilderComponent, ClassicActionPlanBuilderComponent>();
            Replace<ReelConfigComponent, RapidFireReelConfigComponent>();
            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
            Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();
            Replace<FiveInRowPopupComponent, RapidFireFiveInRowPopupComponent>();
            Replace<MegaWinPopupComponent, RapidFireMegaWinPopupComponent>();
            Replace<ClassicBottomPanelComponent, RapidFireBottomPanelComponent>();
            Replace<StartBonusGameComponent, RapidFireStartBonusGameComponent>();
            Append<RapidFireFreeSpinAnimationComponent>();
            Append<RapidFireScatterAnimationComponent>();
            Append<ReelsEffectComponent>();
            Append<BetChangeComponent>();

        }
    }
}
