namespace BRITEVEX.Shared.API.Model.Lobby
{
    public enum RewardForUpdateStatus
    {
        NotAvailable,
        WaitingForUpdate,
        Ready,
        Gift_Sent
    }
}
