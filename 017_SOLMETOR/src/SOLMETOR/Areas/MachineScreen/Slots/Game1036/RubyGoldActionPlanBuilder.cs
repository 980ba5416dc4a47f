/*
 * Specializes the classic action plan builder for this game without changing how plans are built.
 * It adds no fields and overrides nothing, so every spin plan comes from
 * ClassicActionPlanBuilder's own logic.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using System.Collections.Generic;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{

    class RubyGoldActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Each argument is forwarded in the same position to the base constructor. Any
        /// game-specific change to plan building would have to be an override added to this class.
        /// </summary>
        public RubyGoldActionPlanBuilder(
            ReelEngine              engine,
            SceneObject             linesSceneObject,
            MachinesEventAggregator eventAggregator,

            int                     gapIndex,
            string                  animationName,
            IReelAnimationActivator anticipatorActivator,
            IReelAnimationActivator wildActivator,
            IReelAnimationActivator featureActivator,
            SlotStateProvider       slotState,
            List<int>               wildIcons,
            List<int>               scatterIcons,
            SlotInfoMessage         slotInfoMessage,
            IWildEnumerator         wildEnumerator,
            BetManager              betManager,
            ClassicAnticipationModel anticipationModel)
            : base(
                engine,
                linesSceneObject,
                eventAggregator,
                gapIndex,
                animationName,
                anticipatorActivator,
                wildActivator,
                featureActivator,
                slotState,
                wildIcons,
                scatterIcons,
                slotInfoMessage,
                wildEnumerator,
                betManager,
                anticipationModel)
        { }
    }
}
