/*
 * Shows an existing scene object as a popup that closes itself when a timer of the given interval
 * fires. The object is first pulled out of its parent, and the timer is stopped once the view
 * returns so it cannot close the popup again.
 */
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Utils;
using UI.Common;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Login;

namespace SOLMETOR.Areas.MachineScreen.Slots
{
    public class ShowPopupCommand : CommandBase
    {
        public async Task Execute(SceneObject popupContext, IViewContext viewContext, CancellationToken cancellationToken, float interval)
        {
            var popup = new PopupContractPreventClose<Unit>(popupContext.ExtractedFromParent(), true);
            GameTimer closePopup = new GameTimer(interval);
            closePopup.Elapsed += () =>
            {
                popup.DoClose(Unit.Nothing);
            };
            closePopup.Start();
            var res = await viewContext.Show(popup, cancellationToken, SF.Common.UI.ViewContext.ShowingBehaviorHelper.SnapshotBackShowingWithHideBehavior);
            closePopup.Stop();
            popupContext.ExtractedFromParent();
            popup.Dispose();
        }

    }
}
