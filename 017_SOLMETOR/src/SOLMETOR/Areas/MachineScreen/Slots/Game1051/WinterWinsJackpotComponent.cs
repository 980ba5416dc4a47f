/*
 * Adapts the classic local jackpot flow for this slot. It names its own animation for hiding the
 * win popup, shows no welcome popup, and builds the win popup from the shared popups resources.
 * The constructor passes every dependency to the base and keeps only the screen settings, because
 * the popup factory needs the aspect ratio.
 */
using System.Threading.Tasks;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using SF.Common;
using SF.Common.Screen;
using VDS.Areas.MachineScreen.Components.Jackpots;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Components;
using Evtero.Content;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1051
{
    internal class WinterWinsJackpotComponent : ClassicLocalJackpotComponent
    {
        private readonly ScreenSettings _screenSettings;

        protected override string JackpotWinPopupHideAnimation => "result_popup_hide";

        public WinterWinsJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider
                                            gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, 
                                            Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings,
                                            MachinesEventAggregator machinesEventAggregator)
            : base(
                gameSession, betManager, gameContentProvider,
                screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _screenSettings = screenSettings;
        }

        /// <summary>
        /// The body is empty, so no welcome popup appears and the task completes at once.
        /// </summary>
        protected override async Task ShowJackpotWelcomePopup()
        { }

        protected override SceneObject CreateJackpotWinPopupSceneObject()
        {
            // The object file name ends with the current aspect string, so a matching popup object
            // must exist for each supported screen ratio.
            var so = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>($"sceneProgressiveWinPopup{_screenSettings.ScreenRatio.AsAspectString()}.object");
            // Initialize runs before the object is returned, so the caller gets a ready scene
            // object.
            so.Initialize();

            return so;
        }
    }
}
