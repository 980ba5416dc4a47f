/*
 * Provides per-reel icon counts, static or animated icon scene objects, icon sounds, and
 * integer-to-integer mappings for static icons, animated icons and sounds.
 */
using System.Collections.Generic;
using Evtero.Scene.V2;

namespace ReelsEngine
{
    public interface IIconModel
    {
        int IconCount(int reelIndex);
        SceneObject Icon(int reelIndex, int iconIndex, bool animated = true);
        SoundPlayerSceneObject GetIconSound(int iconIndex);

        Dictionary<int, int> StaticIconsMapping { get; }
        Dictionary<int, int> AnimatedIconsMapping { get; }
        Dictionary<int, int> SoundsMapping { get; }
    }
}
