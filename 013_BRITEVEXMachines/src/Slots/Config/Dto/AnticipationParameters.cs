/*
 * Anticipation settings read from JSON; each JsonMember names the key. The properties icons, reels
 * and additionalIcons are bound to keys with other names.
 */
using Evtero.Json;

namespace BRITEVEX.Machines.Slots.Config.Dto
{
    public class AnticipationParameters
    {
        [JsonMember("anticipationIcons")]
        public int[] icons { get; set; }

        [JsonMember("anticipationReels")]
        public int[][] reels { get; set; }

        [JsonMember("spinSpeed")]
        public int spinSpeed { get; set; }

        [JsonMember("anticipationCombinations")]
        public int[][] anticipationCombinations { get; set; }

        /// <summary>
        /// Stored as given; the code shown here does not interpret it.
        /// </summary>
        [JsonMember("anticipationSoundIndexByAppear")]
        public bool anticipationSoundIndexByAppear { get; set; }

        [JsonMember("anticipationMinIconsForWin")]
        public int[] anticipationMinIconsForWin { get; set; }

        [JsonMember("continueDurationAnticipating")]
        public int continueDurationAnticipating { get; set; }

        [JsonMember("continueDurationNotAnticipating")]
        public int continueDurationNotAnticipating { get; set; }

        [JsonMember("additionalAnticipationIcons")]
        public int[][] additionalIcons { get; set; }
    }
}
