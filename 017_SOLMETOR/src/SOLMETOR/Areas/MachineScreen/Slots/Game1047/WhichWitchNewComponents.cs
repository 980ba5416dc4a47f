using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Components.BonusGame;
using SOLMETOR.Areas.Machine.Components.BonusGame.FreeSpin;
using SOLMETOR.Areas.Machine.Components.BonusGame.FreeSpin.DefaultImpl;
using SOLMETOR.Areas.Machine.Components.CreditGamble;
using SOLMETOR.Areas.Machine.Components.Lines;
using SOLMETOR.Areas.Machine.Components.PaylinesTable;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components;
using BRITEVEX.Machines.Slots.Components.BNG;
using BRITEVEX.Machines.Slots.Components.Spin;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    class WhichWitchNewComponents : ClassicSlotComponents
    {
        public WhichWitchNewComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        /// <summary>
        /// Base configuration runs first so each Replace swaps a component already registered by
        /// it. Calling Replace before base.Configure would leave nothing to replace.
        /// </summary>
        protected override void Configure()
        {
            base.Configure();
            Replace<ClassicActionPlanBuilderComponent, WhichWitchNewActionPlanBuilderComponent>();
            Replace<ClassicIconEnumeratorComponent, WhichWitchNewIconEnumeratorComponent>();
            Replace<RegularSpinAnimationComponent, WhichWitchNewRegularSpinAnimationComponent>();
        }
    }
}
