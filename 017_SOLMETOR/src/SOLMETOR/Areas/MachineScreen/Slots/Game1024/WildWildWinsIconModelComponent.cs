/*
 * Creates the classic icon model with the animation names empty, "respin" and "normal", which
 * cover the "respin" icon animation and the "normal" name that WildWildWinsActionPlanBuilder
 * requests.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsIconModelComponent : ClassicIconModelComponent
    {
        #region Overrides of ClassicIconModelComponent

        protected override IIconModel CreateIconModel(SceneObject icons,
            SceneObject sounds)
        {
            return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim,
                                        sounds, CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, new[] { string.Empty, "respin", "normal" });
        }

        #endregion
    }
}
