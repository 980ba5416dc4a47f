using Evtero;
using Evtero.Scene.V2;

namespace SF.Common
{
    /// <summary>
    /// Holds the root of the scene graph that controllers draw into.
    /// </summary>
    public class Navigator
    {
        public Navigator(Game game)
        {
            Root = new SceneObject(game) { Id = "NavigatorRoot" };
        }

        public SceneObject Root { get; }
    }
}
