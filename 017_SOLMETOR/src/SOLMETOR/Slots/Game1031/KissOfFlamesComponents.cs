/*
 * Configures this slot exactly like the Aphrodites component set, except that
 * MachineDecorationsComponent is removed after the base setup.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Slots.Game1013;

namespace SOLMETOR.Slots.Game1031
{
    class KissOfFlamesComponents : AphroditesComponents
    {

        public KissOfFlamesComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Remove<MachineDecorationsComponent>();
        }
    }
}
