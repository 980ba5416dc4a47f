/*
 * OK button kinds; Ok is 0 and is the default for error popups.
 */
namespace BRITEVEX.Shared.Common
{
    public enum OkButtonType
    {
        Ok,
        Reload,
        Lobby,
        InfoButton
    }
}
