/*
 * Clears the Fruitnado shaking and blur-suppression components from reel symbols before the
 * classic after-braking step runs. It acts on entities that have the AfterBraking flag, a final
 * position, a reel index and a position, which is the state AfterBrakingShakingSystem and the
 * braking calculation leave behind.
 */
using System;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.Components;
using ComponentNames = SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components.ComponentNames;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032.Systems
{
    internal class FruitnadoAfterBrakingSystem : ClassicAfterBrakingSystem
    {
        private readonly Index _afterBrakingIndex;
        private readonly Index _finalPositionIndex;
        private readonly Index _reelIndex;
        private readonly Index _positionIndex;
        private readonly IArrayHolder<Entity> _symbols;

        public FruitnadoAfterBrakingSystem(Engine engine, InternalReelsConfig config, IIconEnumerator enumerator,
            IEntityCache entityCache)
            : base(engine, config, enumerator, entityCache)
        {
            _afterBrakingIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.AfterBraking);
            _finalPositionIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.FinalPosition);
            _reelIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.ReelIndex);
            _positionIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.Position);
            var symbolFilter = engine.GetFilterByIndex(_afterBrakingIndex, _finalPositionIndex, _reelIndex,
                _positionIndex);
            _symbols = engine.GetEntities(symbolFilter);
        }

        public override void Update(GameTime time)
        {
            // Removal precedes base.Update, so the base after-braking logic and later spins see
            // these entities without AfterBrakingInterpolate, AfterBrakingShaking or DisableBlur;
            // a DisableBlur set by ResetBlur lasts only until this point.
            foreach (var entity in _symbols.Array)
            {
                entity.RemoveComponent(ComponentNames.AfterBrakingInterpolate);
                entity.RemoveComponent(ComponentNames.AfterBrakingShaking);
                entity.RemoveComponent(ComponentNames.DisableBlur);
            }
            base.Update(time);
        }
    }
}
