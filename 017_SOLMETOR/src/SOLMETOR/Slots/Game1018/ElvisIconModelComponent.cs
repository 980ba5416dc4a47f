/*
 * Builds the classic icon model with the animation names "standard" and "bonus", after an empty
 * first entry. These match the names ElvisActionPlanBuilder.GetAnimationName returns for icons 11
 * to 16.
 */
using Evtero.Scene.V2;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using BRITEVEX.Machines;

namespace SOLMETOR.Slots.Game1018 {
    internal class ElvisIconModelComponent:ClassicIconModelComponent {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, new string[] {
                "", "standard", "bonus"
            });
        }
    }

}
