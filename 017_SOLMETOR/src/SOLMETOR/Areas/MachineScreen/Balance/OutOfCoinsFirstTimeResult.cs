namespace SOLMETOR.Areas.MachineScreen.Balance
{
    public enum OutOfCoinsFirstTimeResult
    {
        Close,
        GoToLobby
    }
}
