namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The player's choice in the piggy "x more" popup; None when it is closed.
    /// </summary>
    public enum PiggyIsMoreResult
    {
        None,
        PiggyBreak,
        PaymentPage
    }
}
