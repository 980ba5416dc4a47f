/*
 * ReadSample returns one float for an integer sample index.
 */
namespace Evtero.Audio.Generation
{
    public interface IChannelStream
    {
        float ReadSample(int sample);
    }
}
