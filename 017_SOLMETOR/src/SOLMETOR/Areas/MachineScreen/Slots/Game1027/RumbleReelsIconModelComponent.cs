/*
 * Builds the classic icon model from this game's parameters, with five animation name suffixes:
 * empty, "fast", "slow", "scale" and "light".
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    class RumbleReelsIconModelComponent : ClassicIconModelComponent
    {

        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, new[] { string.Empty, "fast", "slow", "scale", "light" });
        }
    }
}
