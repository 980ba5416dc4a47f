namespace BRITEVEX.Shared.API.Model.Lobby
{
    /// <summary>
    /// The server's numbers of the members from ShowPopupAndGift on are not known here.
    /// </summary>
    public enum RewardForUpdateStatus
    {
        NotAvailable,
        WaitingForUpdate,
        Ready,
        ShowPopupAndGift,
        Received,
        Installed,
        Collected,
        Gift_Sent,
        Awaiting = WaitingForUpdate
    }
}
