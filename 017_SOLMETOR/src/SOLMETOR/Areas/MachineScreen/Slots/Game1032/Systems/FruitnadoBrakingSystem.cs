/*
 * Plays each braking entity's list of velocity interpolations in order and decides how the stop
 * ends. SetStartBrakingVelocityMultiplier can scale the starting braking speed per reel before the
 * calculation system reads it. When an entity's last interpolation is done, the system either
 * completes braking through the base or, while any after-braking shake interpolation exists, turns
 * blur off and flags the entity for AfterBrakingShakingSystem. ResetBlur switches blur off for one
 * reel.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.Components;
using ReelsEngine.Systems;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components;
using ComponentNames = SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components.ComponentNames;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032.Systems
{
    public class FruitnadoBrakingSystem : BrakingSystem
    {
        private readonly Engine _engine;
        private readonly IReelsConfig _config;
        private readonly Index _interpolateActionIndex;
        private readonly Index _afterBrakingInterpolateIndex;
        private readonly Filter _shakingFilter;
        private readonly IArrayHolder<Entity> interpolations;
        private readonly IArrayHolder<Entity> movable;
        private Index _blurIndex;
        private Dictionary<int, float> _startBrakingVelocityMultiplier;

        public FruitnadoBrakingSystem(Engine engine, IReelsConfig config) : base(engine, config)
        {
            _engine = engine;
            _config = config;
            _blurIndex = engine.GetComponentIndex(ClassicReelEngine.BlurComponentName);
            _afterBrakingInterpolateIndex = engine.GetComponentIndex(ComponentNames.AfterBrakingInterpolate);
            _shakingFilter = engine.GetFilterByIndex(VelocityIndex, _afterBrakingInterpolateIndex);
            _interpolateActionIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.BrakingInterpolate);
            var filter = engine.GetFilterByIndex(VelocityIndex, _interpolateActionIndex);
            interpolations = engine.GetEntities(filter);
            var velocityFilter = engine.GetFilterByIndex(_blurIndex, VelocityIndex);
            movable = engine.GetEntities(velocityFilter);
        }

        /// <summary>
        /// Example: max velocity (0, 40), reel multiplier 0.5 and BrakeVelocityMultiplier 1.5 give
        /// velocity (0, 30). Once a multiplier dictionary is set, it needs an entry for every reel,
        /// because the indexer throws on a missing key.
        /// </summary>
        protected override BrakingCalculationInfo GetBrakingCalculationInfo(Entity entity)
        {
            var position = entity.Get<Vector2D>(PositionIndex);
            var maxVelocity = entity.Get<Vector2D>(MaxVelocityIndex);
            var reel = entity.Get<int>(ReelIndex);
            if (_startBrakingVelocityMultiplier != null)
            {
                maxVelocity *= _startBrakingVelocityMultiplier[reel];
            }
            return new BrakingCalculationInfo()
            {
                Position = position,
                Velocity = maxVelocity * _config.BrakeVelocityMultiplier
            };
        }

        public override void Update(GameTime time)
        {
            var items = interpolations.Array;
            for (int ii = 0, jj = items.Length; ii < jj; ii++)
            {
                var interplations = items[ii].Get<List<VelocityInterpolation>>(_interpolateActionIndex);
                // Skips finished interpolations to the first unfinished one, stopping at the last;
                // the list must hold at least one entry, and FruitnadoBrakingCalculationSystem
                // always adds one.
                int i = 0;
                VelocityInterpolation interpolation = interplations[i];
                while (interpolation.IsDone && i < interplations.Count - 1)
                {
                    i++;
                    interpolation = interplations[i];
                }
                if (!interpolation.IsDone)
                {
                    interpolation.Step(1);
                    items[ii].Set(VelocityIndex, interpolation.Value);
                }
                else 
                {
                    // Completion waits while any entity still has an AfterBrakingInterpolate;
                    // until then the entity is flagged for shaking again each frame it stays done.
                    if (_engine.GetEntities(_shakingFilter).Array.Length == 0)
                    {
                        OnInterpolationDone(items[ii]);
                    }
                    else
                    {
                        items[ii].Set(_blurIndex, false);
                        items[ii].AddComponent(ComponentNames.AfterBrakingShaking, true);
                    }
                }
            }
        }

        public void SetStartBrakingVelocityMultiplier(Dictionary<int, float> value)
        {
            _startBrakingVelocityMultiplier = value;
        }

        /// <summary>
        /// Turns blur off for every blurred moving entity on the given reel and adds DisableBlur,
        /// which FruitnadoAccelerationSystem reads to keep blur off after acceleration and
        /// FruitnadoAfterBrakingSystem later removes.
        /// </summary>
        public void ResetBlur(int reel)
        {
            var items = movable.Array;
            foreach (var item in items)
            {
                if (reel == item.Get<int>(ReelIndex))
                {
                    item.Set(_blurIndex, false);
                    item.AddComponent(ComponentNames.DisableBlur, true);
                }
            }
        }
    }
}
