/*
 * Events that can trigger a registration reminder, numbered 0 to 5 in the declared order.
 */
namespace BRITEVEX.Shared.RegistrationReminders
{
    public enum RegistrationReminderTriggers
    {
        BackToLobbyFromMachine = 0,
        FinishBonusGame,
        FinishFreeSpins,
        FiveInRow,
        LevelUp,
        UserPurchaseCoins
    }
}
