/*
 * Icon model component for Rockabilly Bucks that builds a classic icon model from the component's
 * params and icon scene objects, passing its own list of seven icon state names.
 */
using Evtero.Scene.V2;
using ReelsEngine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace VDS.Areas.MachineScreen.Slots.Game1039
{
    class RockabillyBucksModelComponent : ClassicIconModelComponent
    {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim, sounds,
                CreateIconNameConvention(),
                Params.IconCount, Params.IconsSettings, new[] { string.Empty, "anim_0", "anim_1", "anim_2", "bonus_0", "bonus_1", "bonus_2" });
        }
    }
}
