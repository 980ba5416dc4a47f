/*
 * Big win popup that adds an optional dust effect on top of MegaWinPopupBase. InitializeComponents
 * finds the Dust object before calling the base. WithDust sends that object a ShowDust event and
 * returns the popup so calls can be chained.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Machines.UI.Popups.MegaWin
{
    [SceneResource("Popups/MegaWin/sceneBigWinPopup@.object")]
    public class BigWinPopup : MegaWinPopupBase
    {
        private SceneObject _dust;

        public BigWinPopup(SceneObject rootSceneObject, Navigator navigator, IHierarchicContentManager contentManager) : base(rootSceneObject, navigator, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _dust = _sceneObject.BfSearch<SceneObject>("Dust");
            base.InitializeComponents();
        }

        public BigWinPopup WithDust()
        {
            _dust.StateMachine.SendEvent(new ParamEvent<string>("ShowDust"));
            return this;
        }
    }
}
