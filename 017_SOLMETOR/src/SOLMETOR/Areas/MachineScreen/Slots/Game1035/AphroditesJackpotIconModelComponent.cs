/*
 * Creates this game's icon model from the long-icon parameters and the component's icon, animation
 * and sound scenes. It passes an empty string as the only animation name.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotIconModelComponent : LongClassicIconModelComponent
    {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new AphroditesJackpotIconModel(Params.LongIcons, Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, string.Empty);
        }
    }
}
