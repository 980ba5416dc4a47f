namespace Core.Controllers.Infra.Events
{
    /// <summary>
    /// Marker of the events that controllers dispatch up and down their tree.
    /// </summary>
    public interface IEvent
    {
    }
}
