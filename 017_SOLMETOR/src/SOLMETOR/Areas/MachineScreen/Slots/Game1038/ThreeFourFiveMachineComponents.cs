/*
 * A per-game component set for game 1038. It adds nothing to the classic slot set it derives from,
 * so all of its component wiring comes from ClassicSlotComponents.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1003;
using SOLMETOR.Slots;
using SOLMETOR.Slots.Game1003;
using VDS.Areas.MachineScreen.Components;
using ReelsEngine.BaseGame;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;
using SOLMETOR.Areas.MachineScreen.Slots.Game1028;
using ReelsEngine.BaseGame.ReelNetAPI;
using Core;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Common.Model;
using ReelsEngine.BaseGame.Config;
using BRITEVEX.Machines.Networking.API;
using ReelsEngine.BaseGame.StateMachine.States;
using Evtero;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1038
{
    internal class ThreeFourFiveMachineComponents : ClassicSlotComponents
    {
        /// <summary>
        /// The factory is passed straight to the base class, which builds the component list from
        /// it.
        /// </summary>
        public ThreeFourFiveMachineComponents(ComponentFactory controllerContext) : base(controllerContext)
        {

        }
    }
}
