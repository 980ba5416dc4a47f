/*
 * Builds the icons scene object during resource loading. On initialize it creates the icon model
 * from the icons and sounds objects, attaching the sounds object to the root scene owner for as
 * long as the component lives.
 */
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;

namespace SOLMETOR.Areas.Machine.Components
{
    public class IconModelComponent : SlotComponentBase
    {
        protected virtual string IconsPath => "icons.object";
        protected virtual string SoundsPath => "sounds.object";

        /// <summary>
        /// Runs before OnInitialize, which reads the object back from ResourceManager under the
        /// same IconsPath.
        /// </summary>
        public override void Load(IResourceBuilder resourceBuilder)
        {
            resourceBuilder.Build<SceneObject>(IconsPath);
        }

        protected override void OnInitialize()
        {
            GameEnvironment.Icons = ResourceManager.Get<SceneObject>(IconsPath);
            // The sounds object is added here and removed again in OnDispose before base disposal
            // runs.
            GameEnvironment.RootSceneOwner.AddChild(GameEnvironment.Sounds);

            GameEnvironment.IconModel = CreateIconModel(GameEnvironment.Icons, GameEnvironment.Sounds);
        }

        protected override void OnDispose()
        {
            GameEnvironment.RootSceneOwner.RemoveChild(GameEnvironment.Sounds);

            base.OnDispose();
        }

        protected virtual ReelsEngine.IIconModel CreateIconModel(SceneObject icons, SceneObject sounds) => new ReelsEngine.DefaultIconModel(icons, sounds, CreateIconNameConvention(), new string[] { "" });

        /// <summary>
        /// Icon and animation names use the icon_ and anim_ prefixes.
        /// </summary>
        protected virtual ReelsEngine.IIconNameConvention CreateIconNameConvention() => new ReelsEngine.DefaultIconNameConvention("icon_", "anim_");
    }
}
