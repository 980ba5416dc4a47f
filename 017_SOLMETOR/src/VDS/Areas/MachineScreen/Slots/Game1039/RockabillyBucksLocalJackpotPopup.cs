/*
 * Jackpot popup for Rockabilly Bucks whose JackpotNumber setter maps 8 to the "minor" state and 9
 * to the "major" state on JackpotMode. Any other number posts nothing, and the value is neither
 * stored nor passed to the base setter.
 */
using Evtero.Ext;
using Evtero.Scene.V2;
using VDS.Areas.MachineScreen.Slots.Game1040;

namespace VDS.Areas.MachineScreen.Slots.Game1039
{
    public class RockabillyBucksLocalJackpotPopup : DiscoDazeLocalJackpotPopup
    {
        public RockabillyBucksLocalJackpotPopup(SceneObject rootSceneObject, bool shouldPreprocessJackpotNumber = true) : base(rootSceneObject, shouldPreprocessJackpotNumber)
        {
        }

        public override int JackpotNumber
        {
            set
            {
                switch (value)
                {
                    case 8:
                        JackpotMode.PostStateMachineEvent("minor");
                        break;
                    case 9:
                        JackpotMode.PostStateMachineEvent("major");
                        break;
                }
            }
        }
    }
}
