/*
 * Configures which components make up the Game1028 slot screen, starting from
 * DefaultSlotComponents. Configure swaps default component types for classic or RapidFire
 * variants, including the custom action plan builder and the five-in-a-row popup. It then appends
 * extra animation, reel effect and jackpot components.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1003;
using SOLMETOR.Slots.Game1003;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1028
{
    class RapidFireJackpotComponents : DefaultSlotComponents
    {
        public RapidFireJackpotComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // The reel engine, the icon model and both icon render object types use the classic
            // implementations.
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();

            // Routes action plans through RapidFireJackpotActionPlanBuilderComponent, which
            // creates RapidFireJackpotActionPlanBuilder.
            Replace<ActionPlanBuilderComponent, RapidFireJackpotActionPlanBuilderComponent>();
            Replace<ReelConfigComponent, RapidFireReelConfigComponent>();            

            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();            
            Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();

            Replace<FiveInRowPopupComponent, RapidFireJackpotFiveInRowPopupComponent>();
            Replace<MegaWinPopupComponent, RapidFireMegaWinPopupComponent>();
            Replace<ClassicBottomPanelComponent, RapidFireBottomPanelComponent>();
            Replace<LevelUpPopupComponent, RapidFireJackpotLevelUpPopupComponent>();
            Replace<StartBonusGameComponent, RapidFireStartBonusGameComponent>();

            // Appended components are added alongside the defaults instead of taking the place of
            // one.
            Append<RapidFireFreeSpinAnimationComponent>();
            Append<RapidFireScatterAnimationComponent>();

            Append<ReelsEffectComponent>();
            Append<RapidFireJackpotJackpotComponent>();
        }
    }
}
