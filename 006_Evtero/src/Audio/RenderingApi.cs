/*
 * Audio back-end choice; Null is 0, so it is the default value.
 */
namespace Evtero.Audio
{
    public enum RenderingApi
    {
        Null,
        OpenAl,
        OpenSl,
        XAudio
    }
}
