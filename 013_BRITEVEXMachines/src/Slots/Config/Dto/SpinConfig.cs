/*
 * Per-mode spin settings read from JSON, which Config.SpinConfig wraps to derive runtime values.
 */
using Evtero.Json;

namespace BRITEVEX.Machines.Slots.Config.Dto
{
    public class SpinConfig
    {
        [JsonMember("nextSpinDelay")]
        public int nextSpinDelay { get; set; }

        [JsonMember("reels")]
        public int[][] reels { get; set; }

        [JsonMember("spinSpeed")]
        public int spinSpeed { get; set; }

        [JsonMember("spinDuration")]
        public SpinDuration spinDuration { get; set; }

        [JsonMember("directions")]
        public int[] directions { get; set; }

        /// <summary>
        /// The JSON keys contain a colon, and the property names differ from them; BlinkIterations
        /// derives its count from winsBlinks.
        /// </summary>
        [JsonMember("wins:linesBlink")]
        public int winsBlinks { get; set; }

        [JsonMember("wins:blinkTime")]
        public int winsBlinksDuration { get; set; }

        /// <summary>
        /// Bound to the key "useAnticipation" and exposed by Config.SpinConfig as UseAnticipation.
        /// </summary>
        [JsonMember("useAnticipation")]
        public bool UseAntisipation { get; set; }

        [JsonMember("superSymbolsReels")]
        public int[] superSymbolsReels { get; set; }
    }
}
