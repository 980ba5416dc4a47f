/*
 * One offer trigger: its type, cooldown period, cooldown timestamp string and a value.
 */
namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    public class Trigger
    {
        public TriggerTypeDto triggerType;
        public long coolDownPeriod;
        public string coolDownTs;
        public int value;
    }
}
