namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public enum AutoSpinsFinishReason
    {
        None = 0,
        Bonus = 1,
        Scatter = 2,
        OutOfMoney = 3,
        QuitTheMachine = 4,
        UserDecision = 5,
        AutoSpinEnded = 6
    }
}
