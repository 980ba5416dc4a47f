/*
 * Settings for the anticipated free-spin stop: reel 2's velocity profile, braking multipliers and
 * an optional action run before that profile.
 */
using System.Collections.Generic;

using Evtero.Actions.Interval;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoFreeSpinAnticipationConfig
    {
        public AnticipationType ThrirdReelAnticipationType { get; set; }

        public Dictionary<int, float> BrakingVelocityMultiplier { get; set; }
        
        public AbstractIntervalAction ThridFrameAction { get; set; }
    }
}
