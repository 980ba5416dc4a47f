namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    /// <summary>
    /// MiniGameWon's number in the event stream is not known here; 7 only keeps it apart.
    /// </summary>
    public enum AutoSpinsFinishReason
    {
        None = 0,
        Bonus = 1,
        Scatter = 2,
        OutOfMoney = 3,
        QuitTheMachine = 4,
        UserDecision = 5,
        AutoSpinEnded = 6,
        MiniGameWon = 7,
        BonusWon = Bonus,
        OutOfCoins = OutOfMoney,
        MachineChanged = QuitTheMachine,
        Interupted = UserDecision,
        NoMoreSpins = AutoSpinEnded
    }
}
