/*
 * Assembles the component set for game 1041 on top of DefaultSlotComponents. It swaps in classic,
 * RapidFire and MidNight implementations for engine, icons, action plans, reel config, popups,
 * bottom panel and bonus start. It then adds the free-spin, scatter, reels-effect and jackpot
 * components.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1003;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;
using SOLMETOR.Areas.MachineScreen.Slots.Game1028;
using SOLMETOR.Slots.Game1003;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    internal class MidNightJackpotComponents : DefaultSlotComponents
    {
        public MidNightJackpotComponents(ComponentFactory controllerContext) : base(controllerContext)
        {

        }

        /// <summary>
        /// Each Replace names the default component type first and the type used in its place
        /// second.
        /// </summary>
        protected override void Configure()
        {
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();
            Replace<ActionPlanBuilderComponent, MidNightActionPlanBuilderComponent>();
            Replace<ReelConfigComponent, RapidFireReelConfigComponent>();
            Replace<IconRenderObjectComponent, MidNightIconRenderObjectComponent>();
            Replace<AnimIconRenderObjectComponent, MidNightAnimIconRenderObjectComponent>();
            Replace<FiveInRowPopupComponent, RapidFireJackpotFiveInRowPopupComponent>();
            Replace<MegaWinPopupComponent, RapidFireMegaWinPopupComponent>();
            Replace<ClassicBottomPanelComponent, RapidFireBottomPanelComponent>();
            Replace<LevelUpPopupComponent, RapidFireJackpotLevelUpPopupComponent>();
            Replace<StartBonusGameComponent, MidNightStartBonusGameComponent>();

            // These components are added on top of the set rather than replacing an existing
            // entry.
            Append<MidNightFreeSpinAnimationComponent>();
            Append<MidNightScatterAnimationComponent>();
            Append<ReelsEffectComponent>();
            Append<MidNightJackpotJackpotComponent>();
        }
    }
}
