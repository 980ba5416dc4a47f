/*
 * Creates the four win popup variants, each returned as the shared MegaWinPopupBase type.
 */
using BRITEVEX.Machines.UI.Popups.MegaWin;

namespace BRITEVEX.Machines.Controllers.Popups.MegaWin
{
    public interface IMegaWinPopupFactory
    {
	    MegaWinPopupBase CreateBigWinPopup();

	    MegaWinPopupBase CreateBigWinWithDustPopup();

	    MegaWinPopupBase CreateMegaWinPopup();

	    MegaWinPopupBase CreateMegaWinWithSharePopup();
    }
}
