/*
 * Takes the classic slot component set and swaps three of its components for this game's versions.
 * base.Configure runs first so that the classic registrations exist before Replace swaps them. The
 * three swaps are the action plan builder, the icon enumerator and the regular spin animation.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    class WhichWitchNewComponents : ClassicSlotComponents
    {
        public WhichWitchNewComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<ClassicActionPlanBuilderComponent, WhichWitchNewActionPlanBuilderComponent>();
            Replace<ClassicIconEnumeratorComponent, WhichWitchNewIconEnumeratorComponent>();
            Replace<RegularSpinAnimationComponent, WhichWitchNewRegularSpinAnimationComponent>();
        }
    }
}
