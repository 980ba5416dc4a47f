/*
 * Starts from the classic slot component set and adapts it for this game. It appends a jackpot
 * component and machine decorations, and swaps the bonus start, icon enumerator and state machine
 * for game-specific versions. The Replace calls act on what base.Configure registered, so that
 * call must come first.
 */
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Shared;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    internal class SuperTripleJewelsDeluxeComponents : ClassicSlotComponents
    {
        public SuperTripleJewelsDeluxeComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();

            this.Append<SuperTripleJewelsDeluxeJackpotComponent>();

            this.Replace<StartBonusGameComponent, SuperTripleJewelsDeluxeStartBonusGameComponent>();

            this.Replace<ClassicIconEnumeratorComponent, SuperTripleJewelsDeluxeIconEnumeratorComponent>();
            this.Replace<ClassicGameStateMachineComponent, SuperTripleJewelsDeluxeStateMachineComponent>();

            Append<MachineDecorationsComponent>();
        }
    }
}
