/*
 * Supplies game 1032 with a FruitnadoIconModel built from the component's parameters and animation
 * scene, passing a single empty animation name where the classic model accepts a list.
 */
using System;
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoIconModelComponent : ClassicIconModelComponent
    {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            var iconsSettings = Params.IconsSettings;

            return new FruitnadoIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, iconsSettings, String.Empty);
        }
    }
}
