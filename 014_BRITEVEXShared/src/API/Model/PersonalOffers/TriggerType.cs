namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    /// <summary>
    /// Unknown is -1, so the default 0 is not a named trigger. The server's numbers of the members
    /// from Default on are not known here; their values only keep them apart.
    /// </summary>
    public enum TriggerType
    {
        Unknown = -1,
        UserClosePaymentPage = 1,
        RunOutOfMoney = 2,
        NotEnoughCoins = RunOutOfMoney,
        UserLogin = 3,
        UserCloseLevelUpDialog = 4,
        TimeFromLogin = 5,
        RunOutOfCoins = 6,
        After5ThSpin = 7,
        SpecialBonus = 8,
        ReturnToLobby = 9,
        BeforeTournamentEnds = 10,
        BeforeLevelUp = 11,
        Default = 12,
        LowLevelPlayer = 13,
        NoMoney = 14,
        LEVEL_PROGRESS = 15,
        RoomChange = 16,
        Login = UserLogin,
        LEVEL_UP = UserCloseLevelUpDialog,
        OutOfCoins = RunOutOfCoins,
        Lobby = ReturnToLobby
    }
}
