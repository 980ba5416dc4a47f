/*
 * Chooses the info-panel animation for a win, showing a wild-line message instead of the default
 * when the visible reels hold nothing but the gap symbol and the first pays icon. The constructor
 * hands almost every argument to the base builder, keeps the pays icons and info message, and
 * prebuilds the symbol list for that test. CreateInfoPanelAnimation routes to
 * GetInfoPanelAnimation, which falls back to the base version when there are no lines, no pays
 * icons, no wild-line text or a non-matching screen.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1013
{
    public class AphroditesActionPlanBuilder : ClassicActionPlanBuilder
    {
        private readonly List<int> _paysReelPattern;
        private readonly List<int> _paysIcons;
        private readonly SlotInfoMessage _slotInfoMessage;

        public AphroditesActionPlanBuilder(ReelsEngine.ReelEngine engine, SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator, int gapIndex, string animationName,
            ReelsEngine.IReelAnimationActivator anticipatorActivator, ReelsEngine.IReelAnimationActivator wildActivator,
            ReelsEngine.IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons,
            List<int> paysIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage,
            ReelsEngine.IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel)
            : base(
                engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator,
                wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator,
                betManager, anticipationModel)
        {
            _paysIcons = paysIcons;
            _slotInfoMessage = slotInfoMessage;
            // Only membership in this list matters to the Except test below, so the repeats and
            // their order have no effect; paysIcons needs at least one entry or this indexing
            // throws.
            _paysReelPattern = new List<int>
            {
                gapIndex, _paysIcons[0], _paysIcons[0], _paysIcons[0], gapIndex
            };
        }

        protected override AbstractIntervalAction CreateInfoPanelAnimation(List<List<int>> viewReels, Line winLine,
            List<Line> lines)
        {
            return GetInfoPanelAnimation(viewReels, winLine, lines);
        }

        protected AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine, List<Line> lines)
        {
            if (lines.Count > 0 && _paysIcons.Count > 0)
            {
                // The null-conditional makes a missing info message fall through to the base
                // animation rather than throw.
                if (_slotInfoMessage?.WildLineText != null && IsMatchPaysPattern(viewReels))
                {
                    return SOLMETOR.Areas.Machine.Reels.ClassicActionPlans.InfoPanel.WildLine(_eventAggregator, winLine.WinAmount,
                        _slotInfoMessage.WildLineText, 0);
                }
            }

            return base.GetInfoPanelAnimation(viewReels, winLine);
        }

        /// <summary>
        /// Returns true only when no reel holds a symbol outside the pattern; e.g. with gap 0 and
        /// pays icon 7, reels {0, 7, 7} and {7} pass but {7, 3} fails. An empty reel, or no reels
        /// at all, also passes.
        /// </summary>
        private bool IsMatchPaysPattern(List<List<int>> viewReels)
        {
            foreach (List<int> viewReel in viewReels)
            {
                int[] values = viewReel.Except(_paysReelPattern).ToArray();
                if (values.Length > 0)
                    return false;
            }
            return true;
        }
    }
}
