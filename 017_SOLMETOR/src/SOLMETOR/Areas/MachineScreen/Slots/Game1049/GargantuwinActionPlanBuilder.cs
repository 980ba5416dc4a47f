/*
 * Reworks the win-line animations so that a win on line index 0 shows the wins of all lines as one
 * total on that line. Both line-animation overrides filter the list down to line-0 entries, fold
 * every amount into the first of them and pass only those entries to the base builder. With no
 * line-0 win, the base builder gets the list untouched. The info-panel override then prints line-0
 * wins with the slot's wild-line text.
 */
using System.Collections.Generic;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine;
using SOLMETOR.Areas.Machine.Info;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using Evtero.Scene.V2;
using Evtero.Actions;
using Evtero.Actions.Interval;
using SF.Common.Utils;
using Evtero.Ext;



namespace SOLMETOR.Areas.MachineScreen.Slots.Game1049
{
    internal class GargantuwinActionPlanBuilder : ClassicActionPlanBuilder
    {
        public GargantuwinActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        public override AbstractIntervalAction BuildRegularLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            // FindAll returns a new list, but the Line objects in it are the same ones held in
            // winLines.
            var trueWinLines = winLines.FindAll(winLine => winLine.LineIndex == 0);

            if (trueWinLines.Count > 0)
            {
                double bigWinAmount = 0;
                foreach (var el in winLines)
                    bigWinAmount += el.WinAmount;

                // Only the first line-0 entry gets the total. Because that object is shared, the
                // amount seen through winLines changes too.
                trueWinLines[0].WinAmount = bigWinAmount;
            }

            // Without a line-0 win, the original list goes to the base builder unchanged.
            return base.BuildRegularLineAnimation(trueWinLines.Count > 0 ? trueWinLines : winLines, viewReels, config, sounds);
        }

        public override AbstractIntervalAction BuildSeparateLinesAnimation(List<Line> winLines, List<List<int>> viewReels,
                                                                  IReelSoundModel sounds, bool playWinLineSounds = true)
        {
            // Same folding as the regular animation, applied here to the separate-lines animation.
            var trueWinLines = winLines.FindAll(winLine => winLine.LineIndex == 0);

            if (trueWinLines.Count > 0)
            {
                double bigWinAmount = 0;
                foreach (var el in winLines)
                    bigWinAmount += el.WinAmount;

                trueWinLines[0].WinAmount = bigWinAmount;
            }

            return base.BuildSeparateLinesAnimation(trueWinLines.Count > 0 ? trueWinLines : winLines, viewReels, sounds,
                                             playWinLineSounds);
        }


        protected override AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine)
        {
            if (winLine.LineIndex == 0)
            {
                double amount = winLine.WinAmount;


                // The amount has already been summed by the overrides above; it is formatted with
                // comma separators into the wild-line template.
                return ClassicActionPlans.InfoPanel.SetText(_eventAggregator, string.Format(_slotInfoMessage.WildLineText, amount.ToCommaSeparatedString()));
            }
            return base.GetInfoPanelAnimation(viewReels, winLine);
        }
    }
}
