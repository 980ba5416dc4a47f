/*
 * None is -1, so the default value 0 means Both, not None.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public enum CrossoutPo
    {
        None = -1,
        Both = 0,
        FirstDynamicArea = 1,
        SecondDynamicArea = 2
    }
}
