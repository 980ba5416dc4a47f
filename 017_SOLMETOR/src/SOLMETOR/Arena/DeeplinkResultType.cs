namespace SOLMETOR.Arena
{
    /// <summary>
    /// What a processed deep link asks the lobby to do; None (also read as NoResult) asks nothing.
    /// </summary>
    public enum DeeplinkResultType
    {
        None,
        NoResult = None,
        CollectFreeSpins,
        OpenGifts,
        OpenMachine,
        OpenPaymentPage,
        ScrollToMachine,
        ScrollToCasino
    }
}
