/*
 * None is 0 and the default; Custom comes last at 5.
 */
namespace Evtero.Audio
{
    public enum VoiceCategory
    {
        None,
        Music,
        Video,
        Effect,
        Voice,
        Custom
    }
}
