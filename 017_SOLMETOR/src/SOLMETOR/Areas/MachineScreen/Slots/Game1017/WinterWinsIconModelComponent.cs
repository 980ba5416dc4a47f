/*
 * Builds the classic icon model from Params and the given scene objects, passing three animation
 * names in this order: empty, "wild" and "scatter".
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsIconModelComponent : ClassicIconModelComponent
    {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(),
                Params.IconCount, Params.IconsSettings, new string[] {string.Empty, "wild", "scatter"});
        }
    }
}
