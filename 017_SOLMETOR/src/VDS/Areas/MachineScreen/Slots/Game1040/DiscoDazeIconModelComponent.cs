/*
 * Builds this game's icon model, registering an empty default animation name plus anim_0 to anim_2
 * and bonus_0 to bonus_2, the names DiscoDazeActionPlanBuilder chooses from for bonus icons.
 */
using ReelsEngine;
using Evtero.Scene.V2;
using SOLMETOR.Areas.Machine.Components;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeIconModelComponent : ClassicIconModelComponent
    {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            return new DiscoDazeIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, new []
                {
                    string.Empty,
                    "anim_0",
                    "anim_1",
                    "anim_2",
                    "bonus_0",
                    "bonus_1",
                    "bonus_2",
                });
        }
    }
}
