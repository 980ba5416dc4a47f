/*
 * Adapts a UIControl into a popup with a Unit result, using the control's content manager; the
 * back button closes it with Unit.Nothing.
 */
namespace Ext.Popups.PersonalOffer
{
    using SF.Common.UI;
    using SOLMETOR.Resources.Core;
    
    
    public class PersonalOfferPopupContract : Popup<Evtero.Unit>
    {
        public PersonalOfferPopupContract(UIControl control) : base(control, control.ContentManager)
        {
        }
        
        protected override void OnBackButton()
        {
            DoClose(Evtero.Unit.Nothing);
        }
    }
}
