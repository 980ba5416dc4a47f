/*
 * Free-spin animation component for game 1041. It replaces two parts of the RapidFire behaviour.
 * Popups are shown through the shared ShowPopupCommand with a 2000f argument. The completion popup
 * is loaded from the common popups content for the current screen ratio and switched to its bonus
 * tally mode.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.Slots.Game1003;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using VDS.Areas.MachineScreen;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    internal class MidNightFreeSpinAnimationComponent : RapidFireFreeSpinAnimationComponent
    {
        /// <summary>
        /// The base class is given the screen settings as well, but this class keeps its own
        /// reference to pick the popup asset by aspect ratio.
        /// </summary>
        private readonly ScreenSettings _screenSettings;
        private readonly ShowPopupCommand _showPopupCommand;

        public MidNightFreeSpinAnimationComponent(IGameContentProvider gameContentProvider, ScreenSettings screenSettings, MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory) : base(gameContentProvider, screenSettings, machineTable, eventAggregator, uiFactory, commandFactory)
        {
            _screenSettings = screenSettings;
            // The command is fetched once from the factory here and reused for every popup.
            _showPopupCommand = commandFactory.Get<ShowPopupCommand>();
        }

        protected override async Task ShowPopup(SceneObject popup)
        {
            // The popup is shown within this component's view context and stop token.
            await _showPopupCommand.Execute(popup, ViewContext, StopToken, 2000f);
        }

        protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
            // The '@' in the asset name is replaced with the aspect string from the screen
            // settings, so an aspect string X loads "scenePopupX.object".
            var bonusPopup = _contentManager.Map["common/popups"]
                .Load<SceneObject>("scenePopup@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

            // Initialize runs before the child lookups and state event below.
            bonusPopup.Initialize();

            bonusPopup.FindById<SceneObject>("Mode").PostStateMachineEvent("bonus_tally");

            // The text is a "$" followed by the current response's FreeSpinsAmount in shortened
            // form. The previous response is not read.
            bonusPopup.FindById<TextRendererSceneObject>("BonusTallyText")
                .EditedLine.Text = string.Concat("$", current.FreeSpinsAmount.ToShortenedString());

            return bonusPopup;
        }
    }
}
