/*
 * Mega win popup tied to its own scene resource path through SceneResource; all of its behaviour,
 * from the amount text to closing, comes from MegaWinPopupBase.
 */
using Evtero.Actions;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Scene.V2;
using Evtero.Events;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Machines.UI.Popups.MegaWin
{
    [SceneResource("Popups/MegaWin/sceneMegaWinPopup@.object")]
    public class MegaWinPopup : MegaWinPopupBase
    {
        public MegaWinPopup(
            SceneObject rootSceneObject, Navigator navigator, IHierarchicContentManager contentManager)
            : base(rootSceneObject, navigator, contentManager)
        {
        }

    }
}
