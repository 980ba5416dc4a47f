/*
 * Targets that a deep link can open, with Unknown at 0 as the default; OpenPaymentPage equals
 * PaymentPage.
 */
namespace BRITEVEX.Shared.Deeplinking
{
    public enum OpenThroughDeeplinkType
    {
        Unknown,
        PaymentPage,
        GiftsCollectPage,
        OpenMachine,
        ScrollToMachine,
        ScrollToCasino,
        ShortProfile,
        OpenPaymentPage = PaymentPage
    }
}
