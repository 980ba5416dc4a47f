/*
 * Static reel layout, frame rate and reel heights read from JSON.
 */
using Evtero.Json;

namespace BRITEVEX.Machines.Slots.Config.Dto
{
    public class StaticConfig
    {
        [JsonMember("reels")]
        public int[][] reels { get; set; }

        [JsonMember("spinFramerate")]
        public int spinFramerate { get; set; }

        [JsonMember("reelsHeight")]
        public int[] reelsHeight { get; set; }
    }
}
