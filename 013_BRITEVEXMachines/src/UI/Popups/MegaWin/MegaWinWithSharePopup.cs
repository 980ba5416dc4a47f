/*
 * Win popup with a share button that closes with CloseAndShare instead of Close. Its touch filter
 * is built in Exclude mode around the share button, replacing the default RectangularTouchFilter
 * from MegaWinPopupBase.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Machines.UI.Popups.MegaWin
{
    [SceneResource("Popups/MegaWin/sceneMegaWinWithSharePopup@.object")]
    public class MegaWinWithSharePopup : MegaWinPopupBase
    {
        private Button _shareBtn;
        public MegaWinWithSharePopup(SceneObject rootSceneObject, Navigator navigator, IHierarchicContentManager contentManager) 
            : base(rootSceneObject, navigator, contentManager)
        {
            _shareBtn.Clicked += () =>
            {
                ClosePopup(MegaWinResult.CloseAndShare);
            };
        }

        protected override void InitializeComponents()
        {
            _shareBtn = _sceneObject.BfSearch<Button>("ShareBtn");
            base.InitializeComponents();
        }

        protected override RectangularTouchFilter CreateTouchFilter()
        {
            return new RectangularTouchFilter(RectangularTouchFilter.Mode.Exclude,"MegaWin",true,
                                                _shareBtn);
        }
    }
}
