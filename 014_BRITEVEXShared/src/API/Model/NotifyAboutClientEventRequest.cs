/*
 * Authenticated request carrying only event_type; it has no cmd field.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class NotifyAboutClientEventRequest : AuthenticatedRequestBase
    {
        public string event_type;
    }
}
