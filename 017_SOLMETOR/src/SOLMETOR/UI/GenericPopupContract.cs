/*
 * Turns a Generic or UpdateRequired view into a Popup<TResult>, and the view's close command ends
 * it with default(TResult).
 */
using SF.Common.UI;
using UI.Common;
using Evtero.Scene.V2;

namespace SOLMETOR.UI
{
	public class GenericPopupContract<TResult> : Popup<TResult>
	{
		public GenericPopupContract(Generic popup) : base(popup)
		{
			popup.CloseCommand = () => base.DoClose(default(TResult));
		}

		public GenericPopupContract(UpdateRequired popup) : base(popup)
		{
			popup.CloseCommand = () => base.DoClose(default(TResult));
		}
	}
}
