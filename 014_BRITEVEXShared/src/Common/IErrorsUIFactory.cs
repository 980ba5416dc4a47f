/*
 * Builds error popups, each a Popup of Unit: a generic text error, a lost connection, the gift
 * send limit, and an error with a chosen OK button kind.
 */
using Evtero;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common
{
	public interface IErrorsUIFactory
	{
	    Popup<Unit> CreateAndInitialize_GenericErrorPopup_WithText(PopupTextDescriptor textDescriptor);
		Popup<Unit> CreateConnectionLostPopup();
		Popup<Unit> CreateAchievedSendGiftsLimit();
		/// <summary>
		/// okButtonType defaults to Ok.
		/// </summary>
		Popup<Unit> CreateErrorOccurredPopup(OkButtonType okButtonType = OkButtonType.Ok);
	}
}
