/*
 * Registers the default machine-screen components with the base registry in the order written. The
 * list runs from slot creation, reel config, the state machine and balance, through icon rendering
 * and models, reel sound and engine, action-plan building, spin and bonus animations and popups.
 * It ends with bonus start and autospins, the bottom panel, screen lock, sounds, tournament info,
 * end-of-spin handling and the piggy counter. Configure adds no replacements or extra components.
 */
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Components.Autospins;
using SOLMETOR.Areas.MachineScreen.Components;
using SOLMETOR.Areas.MachineScreen.Components.Tournamania;
using SF.Common;

namespace VDS.Areas.MachineScreen.Components
{
    internal class DefaultSlotComponents : SlotComponentsBase
    {
        public DefaultSlotComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Register()
        {
            Register<CreateSlotComponent>();
            Register<ReelConfigComponent>();
            Register<GameStateMachineComponent>();
            Register<BalanceComponent>();

            Register<AnimIconRenderObjectComponent>();
            Register<IconRenderObjectComponent>();
            Register<IconEnumeratorComponent>();

            // The icon model component is left out entirely when StandMode.On is true, so nothing
            // registered here supplies it in that mode.
            if (!StandMode.On)
            {
                Register<IconModelComponent>();
            }

            Register<ReelSoundModelComponent>();
            Register<ReelEngineComponent>();
            Register<ActionPlanBuilderComponent>();

            Register<RegularSpinAnimationComponent>();
            Register<BonusAnimationComponent>();

            Register<FiveInRowPopupComponent>();

            Register<LevelUpPopupComponent>();

            Register<LevelUpRefreshComponent>();

            Register<StartBonusGameComponent>();
            Register<AutospinComponent>();

            Register<ClassicBottomPanelComponent>();

            Register<ScreenLockComponent>();

            Register<MegaWinPopupComponent>();

            Register<WelcomeSoundComponent>();

            Register<TournamaniaSoundComponent>();
            Register<TournamaniaInfoComponent>();
            Register<TournamaniaCountdownInfoComponent>();

            Register<EndSpinCompositeEventHandlerComponent>();

            Register<PiggyCounterComponent>();
        }

        protected override void Configure()
        {
        }
    }
}
