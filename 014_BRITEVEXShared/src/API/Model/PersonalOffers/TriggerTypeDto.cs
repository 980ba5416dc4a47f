/*
 * Wraps a single TriggerType value, used as Trigger.triggerType.
 */
namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    public class TriggerTypeDto
    {
        public TriggerType triggerType;
    }
}
