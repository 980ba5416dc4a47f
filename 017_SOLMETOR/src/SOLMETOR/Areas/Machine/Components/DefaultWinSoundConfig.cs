/*
 * Picks a win sound from a table in which each rate threshold maps a win-to-bet rate to an index
 * into the sound array.
 */
using System.Collections.Generic;
using System.Linq;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.Machine.Components
{
    public interface IWinSoundConfig
    {
        SoundPlayerSceneObject GetWinSoundByWinRate(SoundPlayerSceneObject[] sounds, double rate);
    }

    public class DefaultWinSoundConfig : IWinSoundConfig
    {
        public virtual Dictionary<int, int> SoundConfig
        {
            get { return _soundConfig; }
        }

        private readonly Dictionary<int, int> _soundConfig = new Dictionary<int, int>
        {
            {50, 4},
            {10, 3},
            {2, 2},
            {0, 1}
        };

        public SoundPlayerSceneObject GetWinSoundByWinRate(SoundPlayerSceneObject[] sounds, double rate)
        {
            // Takes the first entry whose threshold the rate reaches, so entries are listed from
            // highest to lowest: a rate of 12 fails 50, matches 10 and gives index 3.
            var entry = SoundConfig.First(kv => rate >= kv.Key);
            var ind = entry.Value;

            // An index past the end of the array falls back to element 1.
            return ind < sounds.Length ? sounds[ind] : sounds[1];
        }
    }
}
