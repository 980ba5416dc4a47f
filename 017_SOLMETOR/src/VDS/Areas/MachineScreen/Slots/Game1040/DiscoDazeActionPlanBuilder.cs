/*
 * Builds win-animation action plans as the classic builder does, but renames the animation for
 * bonus icons so it carries the current bonus type. A bonus icon on a ClassicLine flagged IsBonus
 * gets "bonus_N", and anywhere else it gets "anim_N", where N is BonusType.
 */
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.MachineScreen.Reels;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeActionPlanBuilder : ClassicActionPlanBuilder
    {
        private readonly List<int> _bonusIcons;

        public int BonusType { get; set; }

        public DiscoDazeActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, String animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SOLMETOR.Areas.Machine.Info.SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel,
            List<int> bonusIcons)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
            _bonusIcons = bonusIcons;
            // Starts at 0, so bonus icons use anim_0 or bonus_0 until BonusType is changed.
            BonusType = 0;
        }

        protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine)
        {
            var animationName = base.GetAnimationName(iconIndex, reelNumber, lineNumber, winLine);
            var classicLine = winLine as ClassicLine;
            // Only bonus icons are renamed, and the base name is discarded. For example, with
            // BonusType 2 a bonus icon on a bonus ClassicLine gets bonus_2, while on a non-bonus
            // or non-classic line it gets anim_2.
            if (_bonusIcons.Contains(iconIndex))
                animationName = classicLine != null && classicLine.IsBonus ? String.Format("bonus_{0}", BonusType) : String.Format("anim_{0}", BonusType);
            return animationName;
        }
    }
}
