/*
 * A frame pulse that forwards its own Pulsate calls unscreened, unlike ManualFramePulse, which
 * drops repeated ids. After StartMonitor it also counts a master pulser's pulses between those
 * calls. Two master pulses with no Pulsate in between raise PausePulsate once. The next Pulsate
 * then raises ResumePulsate and clears the count.
 */
using System;

namespace Evtero
{
    public class MonitorFramePulse : IManualFramePulse
    {
        public event Action PausePulsate;
        public event Action ResumePulsate;
        public event Action<float> FramePulsate;

        private readonly IFramePulse _masterPulser;
        /// <summary>
        /// Master pulses seen since the last own Pulsate. Pulsate, StartMonitor and Reset set it
        /// back to zero.
        /// </summary>
        private ulong _gamePulseCounter;
        private bool _monitorStarted;

        public MonitorFramePulse(IFramePulse masterPulser)
        {
            _monitorStarted = false;
            _masterPulser = masterPulser;
            TimeScale = 1;
        }

        public float TimeScale { get; set; }

        /// <summary>
        /// Clearing the count here means a following Pulsate raises no ResumePulsate, even if
        /// PausePulsate was raised.
        /// </summary>
        public void Reset()
        {
            _gamePulseCounter = 0;
        }

        public void StartMonitor()
        {
            if (_monitorStarted)
            {
                return;
            }

            _monitorStarted = true;
            _gamePulseCounter = 0;
            _masterPulser.FramePulsate += OnGameFramePulse;
        }

        public void StopMonitor()
        {
            if (!_monitorStarted)
            {
                return;
            }

            _monitorStarted = false;
            _masterPulser.FramePulsate -= OnGameFramePulse;
        }

        public void Pulsate(uint frameUid, float frameTime)
        {
            if (_monitorStarted)
            {
                // The count passes 1 only after PausePulsate was raised at 2, so resume is
                // signalled only after a pause.
                if (_gamePulseCounter > 1)
                {
                    var resume = ResumePulsate;
                    if (resume != null)
                    {
                        resume();
                    }
                }

                _gamePulseCounter = 0;
            }

            var pulsate = FramePulsate;
            if (pulsate != null)
            {
                pulsate(frameTime * TimeScale);
            }
        }

        private void OnGameFramePulse(float frameTime)
        {
            if (!_monitorStarted)
            {
                return;
            }

            _gamePulseCounter++;

            // Testing for equality raises the pause once per gap, not on every further master
            // pulse.
            if (_gamePulseCounter == 2)
            {
                var pause = PausePulsate;
                if (pause != null)
                {
                    pause();
                }
            }
        }
    }
}
