/*
 * A local jackpot popup that finds the TitleResultPopUp child when it is built. Setting
 * JackpotNumber posts a share-mode event to that child: 8 selects minor_share, 9 selects
 * major_share, and any other number posts nothing. The setter does not pass the value on to the
 * base property.
 */
using Evtero.Ext;
using Evtero.Scene.V2;
using SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    public class DiscoDazeLocalJackpotPopup : LocalJackpotPopup
    {
        SceneObject _jackpotMode;
        protected SceneObject JackpotMode
        {
            get { return _jackpotMode; }
            set
            {
                _jackpotMode = value;
            }
        }

        public DiscoDazeLocalJackpotPopup(SceneObject rootSceneObject, bool shouldPreprocessJackpotNumber = true)
            : base(rootSceneObject, shouldPreprocessJackpotNumber)
        {
            JackpotMode = rootSceneObject.FindById<SceneObject>("TitleResultPopUp");
        }

        public override int JackpotNumber
        {
            set
            {
                switch (value)
                {
                    case 8:
                        JackpotMode.PostStateMachineEvent("minor_share");
                        break;
                    case 9:
                        JackpotMode.PostStateMachineEvent("major_share");
                        break;
                }
            }
        }
    }
}
