namespace UI.Common
{
    /// <summary>
    /// Promotions shown on the tooltip's right label. The order matches Tooltip.RightLabelStateNames.
    /// </summary>
    public enum TooltipRightLabelState
    {
        DoubleXp,
        LevelBuzz,
        LevelBuzzLong,
        MaxBetKick,
        MaxBetKickDisabled,
        Reward
    }
}
