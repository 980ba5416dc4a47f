/*
 * Builds the Double Jewels component set on top of the classic slot set. After the base
 * configuration, it swaps in game-specific icon enumeration and bonus-start components, then adds
 * decorations and the wheel-on-fire component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1000;
using SF.Common.Controllers;
using BRITEVEX.Machines;

namespace SOLMETOR.Slots.Game1000
{
    class DoubleJewelsComponents : ClassicSlotComponents
    {
        public DoubleJewelsComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();

            Replace<IconEnumeratorComponent, DoubleJewelsIconEnumeratorComponent>();
            Replace<StartBonusGameComponent, DoubleJewelsStartBonusGameComponent>();
            Append<MachineDecorationsComponent>();
            Append<MachineWheelOnFireComponent>();
        }
    }
}
