/*
 * Root of the JSON machine config, with one static section, one SpinConfig each for regular, free
 * and gift spins, and anticipation settings.
 */
using Evtero.Json;

namespace BRITEVEX.Machines.Slots.Config.Dto
{
    public class Config 
    {
        [JsonMember("staticConfig")]
        public StaticConfig staticConfig { get; set; }

        [JsonMember("regularSpin")]
        public SpinConfig regularSpin { get; set; }

        [JsonMember("freeSpin")]
        public SpinConfig freeSpin { get; set; }

        [JsonMember("giftSpin")]
        public SpinConfig giftSpin { get; set; }

        [JsonMember("anticipationParameters")]
        public AnticipationParameters anticipationParameters { get; set; }
    }
}
