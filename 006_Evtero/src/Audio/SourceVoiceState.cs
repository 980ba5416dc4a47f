/*
 * Played is 0, so a default-initialized state reads Played.
 */
namespace Evtero.Audio
{
    public enum SourceVoiceState
    {
        Played,
        Paused,
        Stopped
    }
}
