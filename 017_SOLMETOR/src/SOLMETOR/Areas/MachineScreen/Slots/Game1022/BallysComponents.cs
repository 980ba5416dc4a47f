/*
 * Configures the Ballys machine by reusing the WhichWitch component set from Game1014 unchanged
 * and appending machine decorations after that configuration runs.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1014;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1022
{
    class BallysComponents : WhichWitchComponents
    {
        public BallysComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        #region Overrides of SlotComponents

        protected override void Configure()
        {
            base.Configure();
            Append<MachineDecorationsComponent>();
        }

        #endregion
    }
}
