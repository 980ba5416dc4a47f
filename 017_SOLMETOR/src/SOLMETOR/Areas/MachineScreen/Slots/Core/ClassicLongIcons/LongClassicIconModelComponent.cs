/*
 * Makes the classic model component build the long-icon model, passing the configured long icons,
 * gap index, icon and sound scenes, settings and one empty animation name.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicIconModelComponent : ClassicIconModelComponent {
        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds) {
            return new LongClassicIconModel(
                Params.LongIcons, 
                Params.GapIndex, 
                icons, 
                this._iconsAnim,
                sounds,
                this.CreateIconNameConvention(), 
                Params.IconCount, 
                Params.IconsSettings,
                string.Empty);
        }
    }
}
