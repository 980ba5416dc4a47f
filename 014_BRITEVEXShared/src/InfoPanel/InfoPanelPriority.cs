/*
 * Priorities numbered 0 to 4, from Default to Critical; Low equals Default.
 */
namespace BRITEVEX.Shared.InfoPanel
{
    public enum InfoPanelPriority
    {
        Default,
        Tournament,
        Extra,
        High,
        Critical,
        Low = Default
    }
}
