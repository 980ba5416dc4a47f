/*
 * Wraps a TournamentsWin as a popup. OK closes it with ShareAndClose when sharing is ticked and
 * with Close when it is not, and the close button always gives Close.
 */
using SF.Common.UI;
using BRITEVEX.Shared.Tournamania.Views;
using BRITEVEX.Shared.API.Model;
using SF.Common;
using Evtero.Ext;
using Evtero.Content;

namespace UI.Common {
	public class TournamentsWinPopup : Popup<SharingPopupResult> {
		public TournamentsWinPopup(TournamentsWin rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
			rootSceneObject.OkCommand = () => DoClose( rootSceneObject.IsSharingSelected ? SharingPopupResult.ShareAndClose : SharingPopupResult.Close);
	        rootSceneObject.CloseCommand = () => DoClose(SharingPopupResult.Close);
	    }
	}
	
}
