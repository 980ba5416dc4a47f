/*
 * Creates the icon model for this slot: a ClassicIconModel built from Params and the given icon
 * and sound scene objects, with a fixed three-entry array of state names as its last argument.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamIconModelComponent : ClassicIconModelComponent
    {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new ClassicIconModel(Params.GapIndex,
                icons,
                _iconsAnim,
                sounds,
                CreateIconNameConvention(),
                Params.IconCount,
                Params.IconsSettings,
                new string[] { "", "standard", "bonus" });
        }
    }
}
