/*
 * Replaces the animated icon scene object of the base render component with a
 * ProspectAnimIconsSceneObject built from the game.
 */
using SOLMETOR.Infra;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicAnimIconRenderObjectComponent : AnimIconRenderObjectComponent
    {
        public ClassicAnimIconRenderObjectComponent(Evtero.Game game)
            : base(game)
        {
        }

        protected override IconsSceneObject CreateIconSceneObject()
        {
            return new ProspectAnimIconsSceneObject(_game);
        }
    }
}
