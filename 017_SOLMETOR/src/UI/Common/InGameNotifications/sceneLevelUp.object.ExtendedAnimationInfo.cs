/*
 * Flags that LevelUp.PlayAnimation reads to pick TRS mode and extra benefit steps.
 */
namespace UI.Common.InGameNotifications
{
    public class ExtendedAnimationInfo
    {
        public bool IsMaxBet;

        public bool IsSpecialBonus;

        public bool IsMaxMegaBonus;

        public bool IsTrs;
    }
}
