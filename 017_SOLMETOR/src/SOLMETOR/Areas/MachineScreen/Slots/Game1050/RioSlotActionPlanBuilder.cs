/*
 * Changes only the info-panel text of the classic action-plan builder: a win on line index 0 is
 * shown as a jackpot payout, while every other line keeps the base message.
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

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    internal class RioSlotActionPlanBuilder : ClassicActionPlanBuilder
    {
        public RioSlotActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        protected override AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine)
        {
            if (winLine.LineIndex == 0)
            {
                // The amount goes through ToShortenedString with argument 6 into a fixed "JACKPOT
                // PAYS" text, so the slot's info-message templates are not used for this line.
                return ClassicActionPlans.InfoPanel.SetText(_eventAggregator, string.Format("JACKPOT PAYS {0}", winLine.WinAmount.ToShortenedString(6)));
            }

            return base.GetInfoPanelAnimation(viewReels, winLine);
        }
    }
}
