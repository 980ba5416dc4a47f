using Evtero.Scene.V2;

namespace BRITEVEX.Arena
{
    /// <summary>
    /// The developer console layer of DEV_BUILD builds, drawn above everything else.
    /// </summary>
    public class DebugConsoleComponent : SceneObject
    {
        public DebugConsoleComponent(Evtero.Game game) : base(game)
        {
        }
    }
}
