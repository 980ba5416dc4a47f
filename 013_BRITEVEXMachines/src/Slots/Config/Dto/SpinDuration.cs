/*
 * Reel timing values for one spin mode. Config.SpinConfig passes them on unchanged, so any unit
 * conversion happens in whatever reads them.
 */
using Evtero.Json;
using BRITEVEX.Machines.Slots.Config;

namespace BRITEVEX.Machines.Slots.Config.Dto
{
    public class SpinDuration
    {
        [JsonMember("spinStartDelay")]
        public int spinStartDelay { get; set; }

        [JsonMember("spinStopDelay")]
        public int spinStopDelay { get; set; }

        [JsonMember("startSwingDuration")]
        public int startSwingDuration { get; set; }

        [JsonMember("accelerationDuration")]
        public int accelerationDuration { get; set; }

        [JsonMember("continueDuration")]
        public int continueDuration { get; set; }
    }
}
