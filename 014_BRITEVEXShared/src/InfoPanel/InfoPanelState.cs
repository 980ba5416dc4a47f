/*
 * Two states; Normal equals Default, and Tournaments equals Tournament.
 */
namespace BRITEVEX.Shared.InfoPanel
{
    public enum InfoPanelState
    {
        Default,
        Tournament,
        Normal = Default,
        Tournaments = Tournament
    }
}
