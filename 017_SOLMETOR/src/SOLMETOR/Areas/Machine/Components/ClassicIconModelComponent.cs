/*
 * Loads an extra animated-icons scene next to the base icon and sound scenes and builds a
 * ClassicIconModel from all three. Load must have built AnimIconsPath before OnInitialize fetches
 * it from ResourceManager. _iconsAnim is assigned before base.OnInitialize runs, so it is already
 * set if CreateIconModel is called during base initialization.
 */
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicIconModelComponent : IconModelComponent
    {
        protected SceneObject _iconsAnim;

        protected override string IconsPath { get { return "sceneIcons.object"; } }
        protected override string SoundsPath { get { return "sceneSounds.object"; } }
        protected virtual string AnimIconsPath { get { return "sceneIconsAnim.object"; } }

        public override void Load(IResourceBuilder resourceBuilder)
        {
            base.Load(resourceBuilder);
            resourceBuilder.Build<SceneObject>(AnimIconsPath);
        }

        protected override void OnInitialize()
        {
            _iconsAnim= ResourceManager.Get<SceneObject>(AnimIconsPath);
            base.OnInitialize();
        }

        protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
        {
            // GapIndex, IconCount and IconsSettings come from Params. The animated scene is passed
            // next to the static icons.
            return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, 
                Params.IconsSettings, new[]{string.Empty});
        }
    }
}
