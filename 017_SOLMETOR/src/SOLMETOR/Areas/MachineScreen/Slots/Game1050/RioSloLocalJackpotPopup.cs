/*
 * Extends the local jackpot popup so that setting the jackpot number switches the "JackpotModes"
 * scene object into a matching state.
 */
using SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot;
using Evtero.Scene.V2;
using Evtero.Ext;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    public class RioSloLocalJackpotPopup : LocalJackpotPopup
    {
        private readonly SceneObject _jackpotMode;
        public RioSloLocalJackpotPopup(SceneObject rootSceneObject, bool shouldPreprocessJackpotNumber = true)
            : base(rootSceneObject, shouldPreprocessJackpotNumber)
        {
            _jackpotMode = rootSceneObject.FindById<SceneObject>("JackpotModes");
        }

        public override int JackpotNumber
        {
            // Only a setter is overridden, and it does not call the base setter. 8 posts "minor",
            // 9 posts "major", and any other value posts nothing.
            set
            {
                switch (value)
                {
                    case 8:
                       _jackpotMode.PostStateMachineEvent("minor");
                        break;
                    case 9:
                        _jackpotMode.PostStateMachineEvent("major");
                        break;
                }
            }
        }
    }


}
