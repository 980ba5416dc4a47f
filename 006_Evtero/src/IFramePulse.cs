/*
 * FramePulsate passes a float; the manual variant adds Pulsate with a frame id and a frame time.
 */
namespace Evtero
{
    using System;

    public interface IFramePulse
    {
        event Action<float> FramePulsate;

        float TimeScale { get; set; }
    }

    public interface IManualFramePulse : IFramePulse
    {
        void Pulsate(uint frameUid, float frameTime);
    }
}
