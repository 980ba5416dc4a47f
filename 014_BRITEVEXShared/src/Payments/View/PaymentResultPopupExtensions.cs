namespace BRITEVEX.Shared.Payments.View
{
    public static class PaymentResultPopupExtensions
    {
        public static PaymentResultPopup AsMediumOops(this PaymentResultPopup popup, string title, string text, string ok)
        {
            return popup.AsMediumOops(title, text, ok);
        }
    }
}
