/*
 * Configures the TripleDimond machine. Its component set starts from the classic slot set, swaps
 * in its own bottom panel, regular-spin animation component and action plan builder component, and
 * adds machine decorations. The bottom panel shows a bet line of the form "PLAYING n LINE(S) AT b
 * PER LINE. GOOD LUCK!", using the same reduced line count and per-line bet as the no-win
 * messages.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame;
using SF.Common;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1021
{
    class TripleDimondBottomPanelComponent : ClassicBottomPanelComponent
    {
        private readonly AppSettings _appSettings;
        /// <summary>
        /// {0} is the line count, {1} the shortened per-line bet and {2} the plural suffix, filled
        /// in that argument order by UpdateInfoPanel.
        /// </summary>
        private const string BetInfoFormat = "PLAYING {0} LINE{2} AT {1} PER LINE. GOOD LUCK!";
        #region Constructors

        public TripleDimondBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings, GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, Navigator navigator, NavigationStack navigationStack) : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack)
        {
            _appSettings = appSettings;
        }

        #endregion

        protected override void UpdateInfoPanel()
        {
            var total = _betManager.TotalBet;
            var lines = _betManager.CurrentLines - 1;
            var bet = total/lines;
            var s = lines > 1 ? "S" : "";
            _infoPanel.Show(BetInfoFormat.Fmt(lines, bet.ToShortenedString(6), s));
        }
    }

    class TripleDimondComponents : ClassicSlotComponents
    {
        public TripleDimondComponents(ComponentFactory controllerContext) : base(controllerContext) { }

        protected override void Configure()
        {
            // base.Configure runs first so the classic components are in place when the three
            // Replace calls swap them out.
            base.Configure();
            Replace<ClassicBottomPanelComponent, TripleDimondBottomPanelComponent>();
            Replace<RegularSpinAnimationComponent,
                TripleDimondRegularSpinAnimationComponent>();
            Replace<ClassicActionPlanBuilderComponent, TripleDimondActionPlanBuilderComponent>();
            Append<MachineDecorationsComponent>();
        }
    }
}
