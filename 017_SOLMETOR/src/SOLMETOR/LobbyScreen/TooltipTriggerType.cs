namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// Why a top panel tooltip is shown; Empty is none.
    /// </summary>
    public enum TooltipTriggerType
    {
        Empty,
        Common,
        AttributionFull,
        AttributionNotFull,
        Cap,
        Locked,
        Maintenance,
        PiggyAllIn,
        PiggyBreak,
        PiggyDoubleSeed,
        PiggySale
    }
}
