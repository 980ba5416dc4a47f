namespace BRITEVEX.Shared.InfoPanel
{
    public enum InfoPanelState
    {
        Default,
        Tournament
    }
}
