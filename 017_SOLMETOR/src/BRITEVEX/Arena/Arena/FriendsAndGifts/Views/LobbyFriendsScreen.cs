using System.Linq;
using System.Threading.Tasks;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Views
{
    /// <summary>
    /// The lobby's friends screen; its scene's state machine switches the pages and plays the
    /// double-or-nothing round.
    /// </summary>
    [SceneResource("UI/Lobby/sceneLobbyFriendsScreen@.object", ScreenConstructor.UI)]
    public class LobbyFriendsScreenView : UIControl
    {
        public LobbyFriendsScreenView(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        public void Command(string eventName)
        {
            _sceneObject.PostStateMachineEvent(eventName);
        }

        /// <summary>
        /// Plays the round to its end; true when the state machine settled in its "won" state.
        /// </summary>
        public async Task<bool> PlayDoubleOrNothing()
        {
            await _sceneObject.PostStateMachineEventAsync("double_or_nothing");
            return _sceneObject.StateMachine?.GetActiveStates().Any(s => s.Id == "won") == true;
        }
    }

    /// <summary>
    /// Runs on the friends screen while it is shown; the screen's view does the work.
    /// </summary>
    public class LobbyFriendsScreenController : ControllerBase
    {
        protected override void OnInitialize()
        {
        }

        protected override void OnStart()
        {
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }
    }

    /// <summary>
    /// The double-or-nothing game of an answered gift, played on the friends screen that is shown.
    /// </summary>
    public class DoubleOrNothingProcedure
    {
        private readonly ScreensManager _screensManager;

        public DoubleOrNothingProcedure(ScreensManager screensManager)
        {
            _screensManager = screensManager;
        }

        public Task<bool> RunGame()
        {
            return ((Screen<LobbyFriendsScreenController, LobbyFriendsScreenView>)_screensManager.Current).ViewInstance.PlayDoubleOrNothing();
        }
    }
}
