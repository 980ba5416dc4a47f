/*
 * Extends classic reel acceleration so that entities flagged with DisableBlur end acceleration
 * with blur turned off.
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
    internal class FruitnadoAccelerationSystem : ClassicAccelerationSystem
    {
        private Index _disableBlurIndex;

        public FruitnadoAccelerationSystem(Engine engine, InternalReelsConfig config)
            : base(engine, config)
        {
            _disableBlurIndex = engine.GetComponentIndex(ComponentNames.DisableBlur);
        }

        protected override void OnEntityAccelerated(Entity entity)
        {
            base.OnEntityAccelerated(entity);
            // Runs after the base call, so flagged entities end with blur false whatever the base
            // set; DisableBlur comes from FruitnadoBrakingSystem.ResetBlur.
            if (entity.Get<bool>(_disableBlurIndex))
            {
                entity.Set(_blurIndex, false);
            }
        }

    }
}
