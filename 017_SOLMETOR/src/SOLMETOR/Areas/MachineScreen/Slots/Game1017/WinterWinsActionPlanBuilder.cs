using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsActionPlanBuilder : ClassicActionPlanBuilder
    {
        List<SoundPlayerSceneObject> _scatterLineSounds;

        public WinterWinsActionPlanBuilder(ReelEngine engine,SceneObject linesSceneObject,
			MachinesEventAggregator eventAggregator,
			int gapIndex, string animationName,
			IReelAnimationActivator anticipatorActivator,
			IReelAnimationActivator wildActivator,
			IReelAnimationActivator featureActivator,
			SlotStateProvider slotState,List<int> wildIcons,
		    List<int> scatterIcons,SlotInfoMessage slotInfoMessage,IWildEnumerator wildEnumerator,
		    BetManager betManager,ClassicAnticipationModel anticipationModel
		    ,List<SoundPlayerSceneObject> scatterLineSounds) : base(engine,linesSceneObject,eventAggregator,gapIndex,
			animationName,anticipatorActivator,wildActivator,featureActivator,slotState,wildIcons,scatterIcons
		    ,slotInfoMessage,wildEnumerator,betManager,anticipationModel)
	    {
		    _scatterLineSounds = scatterLineSounds;
	    }

	    protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine)
	    {
		    string result = animationName;

		    if (iconIndex == 0)
		    {
			    result = winLine.LineIndex == 0 ? "scatter" : "wild";
		    }

		    return result;
	    }

	    protected override SoundPlayerSceneObject GetLineSound(Line winLine, List<List<int>> viewReels)
	    {
		    var result = base.GetLineSound(winLine, viewReels);

		    if (winLine.LineIndex == 0)
		    {
			    if (winLine.IconsIndexes.Count == 4)
			    {
				    result = _scatterLineSounds[0];
			    }
			    else if (winLine.IconsIndexes.Count>4 && winLine.IconsIndexes.Count<9)
			    {
				    result = _scatterLineSounds[1];
			    }
			    else
			    {
				    result = _scatterLineSounds[2];
			    }
		    }

		    return result;
	    }

	    protected override AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine)
	    {
		    // When every winning position resolves to icon 0 in viewReels, the plain WinLine panel
		    // shows the line index and amount. An empty IconsIndexes also passes this test.
		    if (winLine.IconsIndexes.All(iconId => GetIconIndex(viewReels,iconId) == 0))
		    {
			    return ClassicActionPlans.InfoPanel.WinLine(_eventAggregator, winLine.LineIndex, winLine.WinAmount);
		    }
		    return base.GetInfoPanelAnimation(viewReels, winLine);
	    }
    }
}
