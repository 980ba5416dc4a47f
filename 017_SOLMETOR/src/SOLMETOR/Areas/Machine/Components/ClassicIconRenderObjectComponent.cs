/*
 * Replaces the icon scene object of the base render component with a ProspectIconsSceneObject,
 * built from the game passed to the creation method.
 */
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Infra;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicIconRenderObjectComponent : IconRenderObjectComponent
    {
        public ClassicIconRenderObjectComponent(Evtero.Game game)
            : base(game)
        {
        }

        protected override IconsSceneObject CreateIconsSceneObject(Evtero.Game game)
        {
            return new ProspectIconsSceneObject(game);
        }
    }
}
