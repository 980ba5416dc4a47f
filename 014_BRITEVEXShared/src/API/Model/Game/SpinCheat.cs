/*
 * Spin cheat modes numbered 0 to 12 by position, and Disabled equals None. A member added at the
 * end takes 13, while one inserted in the middle shifts every later number.
 */
namespace BRITEVEX.Shared.API.Model.Game
{
    public enum SpinCheat
    {
        None,
        Bonus,
        FreeSpins,
        Config,
        Scatter,
        RandomFreeSpins,
        ConfigFromDevice,
        Loss,
        NoHold,
        OneHold,
        BonusNoHold,
        BonusBigMegaWin,
        BonusBigWin,
        Disabled = None
    }
}
