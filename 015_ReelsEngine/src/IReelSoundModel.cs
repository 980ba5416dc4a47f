using Evtero.Scene.V2;

namespace ReelsEngine
{
    /// <summary>
    /// Provides sound scene objects for reel stops, spin start, wins, acceleration and
    /// anticipation. The anticipator index defaults to 0.
    /// </summary>
    public interface IReelSoundModel
    {
        SoundPlayerSceneObject[] GetStopReelSounds();
        SoundPlayerSceneObject GetStopReelSound(int reel);
        SoundPlayerSceneObject GetStartSpinSound();
        SoundPlayerSceneObject GetWinSound();
        SoundPlayerSceneObject GetAnticipatorSound(int reel, int anticipator = 0);
        SoundPlayerSceneObject GetReelAccelerationSound();
    }
}
