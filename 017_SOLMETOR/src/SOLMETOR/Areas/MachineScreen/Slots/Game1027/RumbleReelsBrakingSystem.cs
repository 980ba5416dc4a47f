/*
 * Plays the stop plans prepared by RumbleReelsBrakingCalculationSystem and tracks per reel whether
 * its rumble has started or ended. UpdateRumbleIconsInfo writes the Point the calculation system
 * reads: entry cell and offset for a reel whose tape holds the rumble icon, or (-2, -2) on every
 * moving strip for a shake-only rumble. Update steps each entity's first unfinished interpolation
 * into its velocity and raises RumbleReelStatusChange with 1 when a reel first enters its second
 * segment and -1 when that reel's list is finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Game1027.StateMachine;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.Components;
using ReelsEngine.Systems;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    class RumbleReelsBrakingSystem : BrakingSystem
    {
        private static readonly int RUMBLE_ICON;

        public event Action<int, int> RumbleReelStatusChange = (a, b) => { };
        protected readonly Index ShakeInterpolationIndex;
        private readonly Index blurIndex;
        private readonly Index rumbleIconInfo;
        private readonly Index reelIndex;
        private readonly Filter interpolationFilter;
        private readonly Filter movedFilter;
        private readonly IArrayHolder<Entity> interpolations;
        private readonly IArrayHolder<Entity> movables;
        /// <summary>
        /// Per reel: 0 before any rumble, 1 once a shake segment has begun, -1 after it ended;
        /// reset to 0 when no entity is braking.
        /// </summary>
        private int[] rumbleReelsStatus;

        public RumbleReelsBrakingSystem(Engine engine, IReelsConfig config)
            : base(engine, config)
        {
            rumbleReelsStatus = new int[config.ReelCount];
            for(int i = 0; i < config.ReelCount; i++)
            {
                rumbleReelsStatus[i] = 0;
            }
            blurIndex = engine.GetComponentIndex(ClassicReelEngine.BlurComponentName);
            ShakeInterpolationIndex = engine.GetComponentIndex(ComponentNames.BrakingInterpolate);
            rumbleIconInfo = engine.GetComponentIndex(RumbleReelsReelEngine.RumbleIconInfo);
            reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            interpolationFilter = engine.GetFilterByIndex(new[] { VelocityIndex, ShakeInterpolationIndex });
            interpolations = engine.GetEntities(interpolationFilter);
            movedFilter = engine.GetFilterByIndex(new[] { VelocityIndex, PositionIndex, ReelIndex });
            movables = engine.GetEntities(movedFilter);
        }

        public void UpdateRumbleIconsInfo(int reel, IEnumerable<int> winTapes)
        {
            if(reel >= 0) {
                // IndexOf gives -1 when the icon is absent, so entryPointIndex is -2 and nothing
                // is set; only icons at tape positions 1 to 3 give entry cells 0 to 2.
                int entryPointIndex = winTapes.ToList().IndexOf(RUMBLE_ICON) - 1;
                if(entryPointIndex > -1 && entryPointIndex < 3)
                {
                    Random random = new Random();
                    // Random.Next excludes the upper bound, so rumbleIndex is -entry or 1 - entry
                    // and the start cell X + Y is 0 or 1; entry 2 gives -2 or -1.
                    int rumbleIndex = random.Next(0 - entryPointIndex, 2 - entryPointIndex);
                    foreach (Entity entity in movables.Array.Where(entity => entity.Get<int>(ReelIndex) == reel))
                    {
                        entity.Set<Point>(rumbleIconInfo, new Point(entryPointIndex, rumbleIndex));
                    }
                }
            } else {
                foreach (Entity entity in movables.Array)
                {
                    entity.Set<Point>(rumbleIconInfo, new Point(-2, -2));
                }
            }
        }


        public override void Update(GameTime time)
        {
            Entity[] entities = interpolations.Array;
            foreach (Entity entity in entities)
            {
                List<VelocityInterpolation> interpolation = entity.Get<List<VelocityInterpolation>>(ShakeInterpolationIndex);
                int reel = entity.Get<int>(reelIndex);
                // Skip finished segments; if all are finished, i ends at Count and current stays
                // the last one.
                int i = 0;
                VelocityInterpolation current = interpolation[i];
                while (current.IsDone && i < interpolation.Count)
                {
                    i++;
                    if (i < interpolation.Count)
                    {
                        current = interpolation[i];
                        // Reaching index 1 means braking is over and the first rumble segment
                        // starts; lists holding only the braking curve never get here, and the
                        // status check raises the event once per reel although several strips
                        // share it.
                        if (i == 1 && rumbleReelsStatus[reel] == 0)
                        {
                                rumbleReelsStatus[reel] = 1;
                                RumbleReelStatusChange(reel, 1);
                        }
                    }
                }
                // Blur is turned off once the braking curve has finished.
                if(i > 0) {
                    entity.Set<bool>(blurIndex, false);
                }
                if (!current.IsDone)
                {
                    current.Step(1f);
                    entity.Set<Vector2D>(VelocityIndex, current.Value);
                }
                else
                {
                    // Only a reel that reported 1 reports -1, and only once.
                    if (i > 0 && rumbleReelsStatus[reel] == 1) {
                        rumbleReelsStatus[reel] = -1;
                        RumbleReelStatusChange(reel, -1);
                    }
                    OnInterpolationDone(entity);
                }
            }
            // With no entity braking, statuses return to 0 for the next round of braking.
            if(entities.Length == 0)
            {
                for (int i = 0; i < rumbleReelsStatus.Length; i++)
                {
                    rumbleReelsStatus[i] = 0;
                }
            }
        }
    }
}
