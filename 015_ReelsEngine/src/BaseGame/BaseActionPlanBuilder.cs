/*
 * Builds timed action plans for the reels: spin start, regular or anticipated spin stop, and the
 * win presentations for regular, bonus, scatter, free-spin and auto-spin results. The constructor
 * stores the engine, line model, renderer, the three reel activators, the wild and scatter icon id
 * lists and the wild enumerator, and every builder combines them into Sequence, Parallel and
 * EditableSequence intervals. The win builders share one pattern: gather the win lines' line
 * objects into a first AnimationLinesDataItem, scan reels touched by a win for wild icons, then
 * sequence wild start, line animation and wild stop. That scan writes into the caller's viewReels
 * when a wild fills a whole reel, so later lookups in the same call see the expanded wild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.Lines;
using ReelsEngine.ReelsSceneObjects;

namespace ReelsEngine.BaseGame
{
    /// <summary>
    /// Flat icon positions used throughout are decoded as reel = position % reelCount and row =
    /// position / reelCount. Every builder is virtual, so a subclass can replace any single plan.
    /// </summary>
    public class BaseActionPlanBuilder : AbstractActionPlanBuilder
    {
        #region Wild Constants

        /// <summary>
        /// Id given to the parallel interval that starts wild animations, which is the first step
        /// of each win plan built here.
        /// </summary>
        protected const string StartWildsActionId = "startWildsAction";

        #endregion

        protected ReelEngine engine;
        protected ILineModel lineModel;
        protected IReelsLinesObject lineRenderer;
        protected string animationName;

        protected IReelAnimationActivator anticipatorActivator;
        protected IReelAnimationActivator wildActivator;
        protected IReelAnimationActivator featureActivator;

        /// <summary>
        /// Cached from engine.ReelConfig in the constructor and used to decode flat positions. For
        /// example, with 5 reels position 12 gives reel 12 % 5 = 2 and row 12 / 5 = 2.
        /// </summary>
        protected int reelCount;

        protected List<int> WildIcons;
        protected List<int> ScatterIcons;
        protected IWildEnumerator WildEnumerator;

        /// <summary>
        /// Icon ids that BuildBonusLineAnimation outlines in yellow. By default the list holds only
        /// id 0.
        /// </summary>
        protected List<int> _bonusIcons = new List<int> { 0 };

        public BaseActionPlanBuilder(ReelEngine engine, ILineModel lineModel, IReelsLinesObject lineRenderer, string animationName,
                                     IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator,
                                     IReelAnimationActivator featureActivator, List<int> wildIcons, List<int> scatterIcons, IWildEnumerator wildEnumerator)
        {
            this.engine = engine;
            // This value is read once here, while BuildStopAnticipatorAnimations reads
            // ReelConfig.ReelCount again each time it runs.
            reelCount = engine.ReelConfig.ReelCount;
            this.lineModel = lineModel;
            this.lineRenderer = lineRenderer;
            this.animationName = animationName;

            this.anticipatorActivator = anticipatorActivator;
            this.wildActivator = wildActivator;
            this.featureActivator = featureActivator;

            WildIcons = wildIcons;
            ScatterIcons = scatterIcons;
            WildEnumerator = wildEnumerator;
        }

        /// <summary>
        /// The steps run one after another: anticipator animations stop, drawn lines are cleared,
        /// and the looping spin sound starts before the reels start. The reels spin with velocity
        /// (0, SpinSpeed), so motion is purely vertical, after SpinStartDelay and with
        /// AccelerationDuration of ramp-up.
        /// </summary>
        public virtual AbstractIntervalAction BuildStartSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            return new SequenceInterval(new[]
            {
                BuildStopAnticipatorAnimations(anticipatorConfig),
                ActionPlans.Line.ClearLines(lineRenderer),
                ActionPlans.Sounds.PlayLooping(sounds.GetStartSpinSound()),
                ActionPlans.Spin.SpinStart(engine, config.SpinStartDelay, new Evtero.Vector2D(0, (float)config.SpinSpeed), config.AccelerationDuration)
            });
        }

        /// <summary>
        /// The reels stop on viewReels after SpinStopDelay, and only then does the looping sound
        /// from BuildStartSpinPlan fade out.
        /// </summary>
        public virtual AbstractIntervalAction BuildStopRegularSpinPlan(List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            var actions = new List<AbstractIntervalAction>();
            actions.Add(ActionPlans.Spin.RegularSpinStop(engine, config.SpinStopDelay, viewReels, sounds));
            // Stop the spin sound
            actions.Add(ActionPlans.Sounds.FadeStop(sounds.GetStartSpinSound()));
            return (new Sequence(actions)).AsInterval();
        }

        /// <summary>
        /// Same order as the regular stop, but the stop goes through the anticipation config and
        /// anticipatorActivator so anticipation effects can play while reels land.
        /// </summary>
        public virtual AbstractIntervalAction BuildStopAnticipatedSpinPlan(List<List<int>> viewReels, IAnticipationConfig config, ISpinConfig spinConfig, IReelSoundModel sounds)
        {
            var actions = new List<AbstractIntervalAction>();
            actions.Add(ActionPlans.Spin.AnticipationSpinStop(engine, viewReels, config, spinConfig, anticipatorActivator, sounds));
            // Stop the spin sound
            actions.Add(ActionPlans.Sounds.FadeStop(sounds.GetStartSpinSound()));
            return (new Sequence(actions)).AsInterval();
        }

        /// <summary>
        /// The reel loop runs only when the action executes, not when the plan is built. With no
        /// anticipator activator it does nothing. AnticipationReels must have at least as many
        /// entries as AnticipationIcons, since entry i is read for every icon index i.
        /// </summary>
        public virtual AbstractIntervalAction BuildStopAnticipatorAnimations(IAnticipationConfig config)
        {
            return new FuncIntervalAction(
                () =>
                {
                    if (anticipatorActivator != null)
                    {
                        for (int reel = 0; reel < engine.ReelConfig.ReelCount; reel++)
                        {
                            for (int i = 0; i < config.AnticipationIcons.Length; i++)
                            {
                                // Entry i lists the reels where anticipation icon i is animated. A
                                // stop is sent only to those reel and icon pairs, with -1 as the
                                // third parameter.
                                if (Array.IndexOf(config.AnticipationReels[i], reel) != -1)
                                {
                                    anticipatorActivator.Stop(new ReelActivatorParameters(reel, i, -1, i));
                                }
                            }
                        }
                    }
                }, true);
        }

        /// <summary>
        /// Builds one per-line animation item: an outline around each icon of the line, plus the
        /// remaining line path drawn in white. The path runs through the gaps, because each
        /// outline's area is cut out of it. With the default wildIconIndex of -1, the base IsWild
        /// matches only an icon id of -1, so all icons normally take the per-symbol branch.
        /// </summary>
        protected virtual AnimationLinesDataItem MakeExcludedLineDataItem(Line winLine, List<List<int>> viewReels, int wildIconIndex = -1)
        {
            var linesData = new AnimationLinesDataItem();
            // Line indexes here are 1-based and the line model is 0-based. Callers pass only lines
            // with LineIndex of at least 1, because LineIndex 0 would give -1.
            var idx = winLine.LineIndex - 1;
            var lineData = lineModel.GetLineData(idx);
            // The outline colour comes from the first vertex of the line's polyline, so all
            // outlines of a line share that colour.
            var lineColor = lineModel.GetLine(idx).Line.Vertices[0].Color;
            var lineWidth = lineModel.GetLine(idx).Line.Width;
            // These outline objects belong to the line model, and setting Color on them changes
            // the shared instances. It is not done on a copy.
            foreach (var iconPos in winLine.IconsIndexes)
            {
                // For example, with 5 reels iconPos 7 is reel 2, row 1. drawIdx is the icon id
                // currently in viewReels, which may already have been overwritten by a wild
                // expansion.
                var reelIdx = iconPos % reelCount;
                var idxUnderline = iconPos / reelCount;
                var drawIdx = viewReels[reelIdx][idxUnderline];
                // Only a wild that fills the reel's full height takes the whole-reel outline. Its
                // icon is added with the flag false, and the reel-bound shape is cut out of the
                // line path.
                if (IsWild(wildIconIndex, drawIdx) && WildEnumerator.WildSize == viewReels[reelIdx].Count)
                {
                    linesData.IconsBatch.Add(new IconIndex(reelIdx, idxUnderline, drawIdx, false));
                    lineModel.GetReelBoundLine(reelIdx, iconPos).Color = lineColor;
                    lineData = PolylineExcluder.Exclude(lineData, lineModel.GetReelBoundLineData(reelIdx, iconPos));
                    linesData.LinesBatch.Add(new ColoringLine(lineColor, lineModel.GetReelBoundLine(reelIdx, iconPos).Line));
                }
                else
                {
                    // Any other icon, including a wild shorter than the reel, gets its own symbol
                    // outline, the flag true, and a cut of its symbol-bound shape.
                    linesData.IconsBatch.Add(new IconIndex(reelIdx, idxUnderline, drawIdx, true));
                    lineModel.GetSymbolBoundLine(iconPos).Color = lineColor;
                    lineData = PolylineExcluder.Exclude(lineData, lineModel.GetSymbolBoundLineData(iconPos));
                    linesData.LinesBatch.Add(new ColoringLine(lineColor, lineModel.GetSymbolBoundLine(iconPos).Line));
                }
            }
            // lineData now holds only what is left after all exclusions. That remainder is drawn
            // white at the original line width.
            linesData.LinesBatch.Add(new ColoringLine(Evtero.Color.White, new Evtero.Graphics.Primitives.Polyline(lineData.Points, lineWidth, false)));
            return linesData;
        }

        /// <summary>
        /// The base test is plain equality with the wild id. Subclasses can override it to treat
        /// more ids as wild.
        /// </summary>
        protected virtual bool IsWild(int wildIconIndex, int drawIdx)
        {
            return drawIdx == wildIconIndex;
        }

        /// <summary>
        /// Returns true as soon as any icon of any win line lies on the given reel. An empty
        /// winLines always gives false, so no wild is processed.
        /// </summary>
        bool ContainsReel(List<Line> winLines, int reel)
        {
            foreach (var line in winLines)
            {
                foreach (var iconIndex in line.IconsIndexes)
                {
                    var reelIdx = iconIndex % reelCount;
                    if (reelIdx == reel)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Item 0 holds every numbered win line and every wild icon found. Then each numbered line
        /// gets its own excluded item, and every item receives the list of wild reels. The plan
        /// starts the wilds, then runs the repeated line animation alongside the line sound, then
        /// stops the wilds.
        /// </summary>
        public virtual AbstractIntervalAction BuildRegularLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            var linesData = new AnimationLinesData();
            var iconsData = new AnimationLinesDataItem();
            foreach (var winLine in winLines)
            {
                // load property of line animation
                if (winLine.LineIndex != 0)
                {
                    // Entries with LineIndex 0 have no drawn line and are skipped, since index 0
                    // would map to -1.
                    iconsData.LinesBatch.Add(lineModel.GetLine(winLine.LineIndex - 1));
                }
            }
            linesData.Add(iconsData);
            // make logic parts of action plan 

            var wildActions = new List<AbstractIntervalAction>();
            var destroyWildActions = new List<AbstractIntervalAction>();
            var wilds = new List<int>();
            // For each reel and wild id, the scan starts at the first row holding that id. It
            // continues only while some win line touches the reel.
            for (var reel = 0; reel < viewReels.Count; reel++)
            {
                var drawIcons = viewReels[reel];
                foreach (var wildIconIndex in WildIcons)
                {
                    var idx = drawIcons.IndexOf(wildIconIndex);
                    while (idx != -1 && ContainsReel(winLines, reel))
                    {
                        // Both values come from the wild enumerator for this hit. They, not the
                        // raw row idx, are what the activator and icon batch use as position and
                        // index.
                        var iconIdx = WildEnumerator.GetIconIndex(wildIconIndex, reel, idx, viewReels);
                        var iconPos = WildEnumerator.GetIconPosition(wildIconIndex, reel, idx, viewReels);
                        // A wild as tall as the reel overwrites every row with its id. For
                        // example, reel [4, 7, 2] with wild 7 and WildSize 3 becomes [7, 7, 7] in
                        // the caller's list.
                        if (WildEnumerator.WildSize == drawIcons.Count)
                        {
                            for (var symIdx = 0; symIdx < drawIcons.Count; symIdx++) drawIcons[symIdx] = wildIconIndex;
                        }
                        // A reel is added once per wild hit, so it can appear more than once.
                        wilds.Add(reel);
                        // The parameters are declared inside the loop, so each start and stop
                        // closure captures its own instance.
                        var activatorParameters = new ReelActivatorParameters(reel, iconPos, iconIdx, idx);
                        wildActions.Add(new FuncIntervalAction(() => { wildActivator.Start(activatorParameters); }, true));
                        // The delay length is fixed now, at build time, from the activator's
                        // AnimationDuration for these parameters.
                        wildActions.Add(ActionPlans.Delay(wildActivator.AnimationDuration(activatorParameters)));
                        destroyWildActions.Add(new FuncIntervalAction(() => { wildActivator.Stop(activatorParameters); }, true));
                        iconsData.IconsBatch.Add(new IconIndex(reel, iconPos, iconIdx, true));

                        // The next search starts one wild-span past iconPos. Moving forward relies
                        // on WildSize being at least 1. For example, with 3 rows, WildSize 1 and
                        // iconPos 0, the search resumes at row 1, and when nextPos reaches the row
                        // count the loop ends.
                        var nextPos = iconPos + WildEnumerator.WildSize;
                        idx = nextPos >= drawIcons.Count ? -1 : drawIcons.IndexOf(wildIconIndex, nextPos);
                    }
                }
            }

            // This second pass runs after the wild expansion, so a row turned wild above now
            // counts as wild here.
            foreach (var winLine in winLines)
            {
                // The list is created fresh for each line, so it only records whether this line
                // already got its item. That keeps a line to one item even when several of its
                // icons, or several wild ids, match.
                var replacedIcons = new List<Line>();
                if (winLine.LineIndex != 0)
                {
                    foreach (var wildIconIndex in WildIcons)
                    {
                        foreach (var iconIndex in winLine.IconsIndexes)
                        {
                            var reel = iconIndex % reelCount;
                            var index = iconIndex / reelCount;
                            // The first wild met on the line decides which wild id the excluded
                            // item treats as wild.
                            if (viewReels[reel][index] == wildIconIndex && !replacedIcons.Contains(winLine))
                            {
                                iconsData = MakeExcludedLineDataItem(winLine, viewReels, wildIconIndex);
                                linesData.Add(iconsData);
                                replacedIcons.Add(winLine);
                            }
                        }
                    }

                    // A line with no wild on it gets an item built with the default id -1.
                    if (!replacedIcons.Contains(winLine))
                    {
                        iconsData = MakeExcludedLineDataItem(winLine, viewReels);
                        linesData.Add(iconsData);
                    }
                }
            }

            // Every item, including item 0, gets the same wild reel list.
            for (int i = 0; i < linesData.Count; i++)
                linesData[i].Wilds.AddRange(wilds);

            var winActions = new List<AbstractIntervalAction>();
            // First step: all wild start actions and their delays in one parallel group carrying
            // StartWildsActionId.
            winActions.Add(new ParallelInterval(wildActions).WithId(StartWildsActionId));
            // Only the line animation is wrapped in RepeatInterval. The line sound beside it is
            // built from the same linesData and blink settings.
            winActions.Add(new ParallelInterval(
                                   new RepeatInterval(ActionPlans.Line.StartLineAnimations(engine, lineRenderer, linesData, animationName, config.BlinkDuration,
                                                                                           config.BlinkIterations, WildIcons, WildEnumerator, viewReels, wildActivator)),
                                   ActionPlans.Sounds.StartLineSound(engine, linesData, animationName, config.BlinkDuration, config.BlinkIterations, sounds,
                                   WildIcons, WildEnumerator, viewReels, wildActivator)));
            // Last step: the stop actions for every wild started in the first step.
            winActions.Add(new ParallelInterval(destroyWildActions));
            // Win plans are returned as editable sequences. Created with false, like every
            // EditableSequenceInterval in this class.
            return new EditableSequenceInterval(winActions, false);
        }

        /// <summary>
        /// Follows the regular builder's wild scan, but wild reels go only into item 0 and there is
        /// no per-line excluded item. A second item outlines in yellow each win-line icon whose id
        /// is in _bonusIcons. The line animation runs once, without RepeatInterval.
        /// </summary>
        public virtual AbstractIntervalAction BuildBonusLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
        {
            var linesData = new AnimationLinesData();
            var iconsData = new AnimationLinesDataItem();
            // Positions from all win lines, including LineIndex 0 entries, are collected without
            // removing duplicates. An icon shared by two lines is outlined twice.
            var allIconsIndexes = new List<int>();
            foreach (var winLine in winLines)
            {
                // load property of line animation
                if (winLine.LineIndex != 0)
                {
                    iconsData.LinesBatch.Add(lineModel.GetLine(winLine.LineIndex - 1));
                }
                // load icons for anticip animation
                allIconsIndexes.AddRange(winLine.IconsIndexes);
            }
            linesData.Add(iconsData);
            // make logic parts of action plan 
            var wildActions = new List<AbstractIntervalAction>();
            var destroyWildActions = new List<AbstractIntervalAction>();
            for (var reel = 0; reel < viewReels.Count; reel++)
            {
                var drawIcons = viewReels[reel];
                foreach (var wildIconIndex in WildIcons)
                {
                    var idx = drawIcons.IndexOf(wildIconIndex);
                    while (idx != -1 && ContainsReel(winLines, reel))
                    {
                        var iconIdx = WildEnumerator.GetIconIndex(wildIconIndex, reel, idx, viewReels);
                        var iconPos = WildEnumerator.GetIconPosition(wildIconIndex, reel, idx, viewReels);
                        if (WildEnumerator.WildSize == drawIcons.Count)
                        {
                            for (var symIdx = 0; symIdx < drawIcons.Count; symIdx++) drawIcons[symIdx] = wildIconIndex;
                        }
                        linesData[0].Wilds.Add(reel);
                        var activatorParameters = new ReelActivatorParameters(reel, iconPos, iconIdx, idx);
                        wildActions.Add(new FuncIntervalAction(() => wildActivator.Start(activatorParameters), true));
                        wildActions.Add(ActionPlans.Delay(wildActivator.AnimationDuration(activatorParameters)));
                        destroyWildActions.Add(new FuncIntervalAction(() => { wildActivator.Stop(activatorParameters); }, true));
                        iconsData.IconsBatch.Add(new IconIndex(reel, iconPos, iconIdx, true));

                        var nextPos = iconPos + WildEnumerator.WildSize;
                        idx = nextPos >= drawIcons.Count ? -1 : drawIcons.IndexOf(wildIconIndex, nextPos);
                    }
                }
            }
            // A new item is started here so the wild icons stay in item 0 and the bonus highlights
            // form item 1.
            iconsData = new AnimationLinesDataItem();
            foreach (var iconIndex in allIconsIndexes)
            {
                var reel = iconIndex % reelCount;
                var index = iconIndex / reelCount;
                // The id is read after the wild expansion, so a bonus icon on a reel filled by a
                // wild is no longer matched.
                var iconId = viewReels[reel][index];
                if (_bonusIcons.Contains(iconId))
                {
                    iconsData.LinesBatch.Add(new ColoringLine(Evtero.Color.Yellow, lineModel.GetSymbolBoundLine(iconIndex).Line));
                    iconsData.IconsBatch.Add(new IconIndex(reel, index, iconId, true));
                }
            }
            linesData.Add(iconsData);

            var winActions = new List<AbstractIntervalAction>();
            winActions.Add(new ParallelInterval(wildActions).WithId(StartWildsActionId));
            winActions.Add(new ParallelInterval(
                                   ActionPlans.Line.StartLineAnimations(engine, lineRenderer, linesData, animationName, config.BlinkDuration, config.BlinkIterations,
                                                                        WildIcons, WildEnumerator, viewReels, wildActivator),
                                   ActionPlans.Sounds.StartLineSound(engine, linesData, animationName, config.BlinkDuration, config.BlinkIterations, sounds,
                                   WildIcons, WildEnumerator, viewReels, wildActivator)));
            winActions.Add(new ParallelInterval(destroyWildActions));
            return new EditableSequenceInterval(winActions, false);
        }

        /// <summary>
        /// Follows the bonus builder's structure, but the yellow highlights are the icons of the
        /// first unnumbered win whose first icon is a scatter. Two more steps differ: the spin
        /// sound is stopped first when there is no numbered line, and anticipator animations are
        /// stopped at the end.
        /// </summary>
        public virtual AbstractIntervalAction BuildScatterLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
        {
            var linesData = new AnimationLinesData();
            var iconsData = new AnimationLinesDataItem();
            foreach (var winLine in winLines)
            {
                // load property of line animation
                if (winLine.LineIndex != 0)
                {
                    iconsData.LinesBatch.Add(lineModel.GetLine(winLine.LineIndex - 1));
                }
            }
            // Recorded before anything else is added to the first item. It is true when every win
            // has LineIndex 0.
            var hasNoLines = iconsData.LinesBatch.Count == 0;
            linesData.Add(iconsData);

            List<int> anticipationIconsPositions = null;
            // The predicate checks only the win's first icon position against ScatterIcons, using
            // the same position decoding as elsewhere. A LineIndex 0 win must have at least one
            // icon position for this lookup.
            var anticipationWin = winLines.FirstOrDefault(p => p.LineIndex == 0 && ScatterIcons.Contains(viewReels[p.IconsIndexes[0] % reelCount][p.IconsIndexes[0] / reelCount]));
            if (anticipationWin != null && anticipationWin.IconsIndexes != null)
            {
                anticipationIconsPositions = anticipationWin.IconsIndexes;
            }

            // make logic parts of action plan 
            var wildActions = new List<AbstractIntervalAction>();
            var destroyWildActions = new List<AbstractIntervalAction>();
            for (var reel = 0; reel < viewReels.Count; reel++)
            {
                var drawIcons = viewReels[reel];
                foreach (var wildIconIndex in WildIcons)
                {
                    var idx = drawIcons.IndexOf(wildIconIndex);
                    while (idx != -1 && ContainsReel(winLines, reel))
                    {
                        var iconIdx = WildEnumerator.GetIconIndex(wildIconIndex, reel, idx, viewReels);
                        var iconPos = WildEnumerator.GetIconPosition(wildIconIndex, reel, idx, viewReels);
                        if (WildEnumerator.WildSize == drawIcons.Count)
                        {
                            for (var symIdx = 0; symIdx < drawIcons.Count; symIdx++) drawIcons[symIdx] = wildIconIndex;
                        }
                        linesData[0].Wilds.Add(reel);
                        var activatorParameters = new ReelActivatorParameters(reel, iconPos, iconIdx, idx);
                        wildActions.Add(new FuncIntervalAction(() => { wildActivator.Start(activatorParameters); }, true));
                        wildActions.Add(ActionPlans.Delay(wildActivator.AnimationDuration(activatorParameters)));
                        destroyWildActions.Add(new FuncIntervalAction(() => { wildActivator.Stop(activatorParameters); }, true));
                        iconsData.IconsBatch.Add(new IconIndex(reel, iconPos, iconIdx, true));

                        var nextPos = iconPos + WildEnumerator.WildSize;
                        idx = nextPos >= drawIcons.Count ? -1 : drawIcons.IndexOf(wildIconIndex, nextPos);
                    }
                }
            }
            // make anticipation
            iconsData = new AnimationLinesDataItem();
            // When no scatter win was found, item 1 stays empty but is still added to linesData.
            if (anticipationIconsPositions != null)
            {
                foreach (var lineIndex in anticipationIconsPositions)
                {
                    // Here the loop variable holds a flat icon position, decoded the same way as
                    // elsewhere.
                    iconsData.LinesBatch.Add(new ColoringLine(Evtero.Color.Yellow, lineModel.GetSymbolBoundLine(lineIndex).Line));
                    var reel = lineIndex % reelCount;
                    var index = lineIndex / reelCount;
                    var iconId = viewReels[reel][index];
                    iconsData.IconsBatch.Add(new IconIndex(reel, index, iconId, true));
                }
            }
            linesData.Add(iconsData);

            var winActions = new List<AbstractIntervalAction>();
            winActions.Add(new ParallelInterval(wildActions).WithId(StartWildsActionId));

            // With no numbered lines, the spin sound is stopped at once, after the wilds start and
            // before the animation.
            if (hasNoLines)
                winActions.Add(ActionPlans.Sounds.Stop(sounds.GetStartSpinSound()));

            winActions.Add(new ParallelInterval(
                                   ActionPlans.Line.StartLineAnimations(engine, lineRenderer, linesData, animationName, config.BlinkDuration, config.BlinkIterations,
                                                                        WildIcons, WildEnumerator, viewReels, wildActivator),
                                   ActionPlans.Sounds.StartLineSound(engine, linesData, animationName, config.BlinkDuration, config.BlinkIterations, sounds,
                                   WildIcons, WildEnumerator, viewReels, wildActivator)));
            winActions.Add(new ParallelInterval(destroyWildActions));
            // Runs after the wild stop actions, clearing the anticipation effects started during
            // the stop.
            winActions.Add(BuildStopAnticipatorAnimations(anticipatorConfig));
            return new EditableSequenceInterval(winActions, false);
        }

        /// <summary>
        /// With no wins the plan is just NoWinDelay. Otherwise it has the combined item 0 only,
        /// without per-line or highlight items. The win sound is played before the line animation,
        /// which uses the configured blink iterations, and is stopped after the wilds stop. The
        /// lastSpin argument is not read here.
        /// </summary>
        public virtual AbstractIntervalAction BuildFreeSpinsLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds, bool lastSpin)
        {
            // An empty winLines returns early, so the wild scan, which would find no reel to
            // process, never runs.
            if (winLines.Count == 0)
            {
                var actions = new List<AbstractIntervalAction>();
                actions.Add(ActionPlans.Delay(config.NoWinDelay));
                return new EditableSequenceInterval(actions, false);
            }

            var linesData = new AnimationLinesData();
            var iconsData = new AnimationLinesDataItem();
            foreach (var winLine in winLines)
            {
                // load property of line animation
                if (winLine.LineIndex != 0)
                {
                    iconsData.LinesBatch.Add(lineModel.GetLine(winLine.LineIndex - 1));
                }
            }
            linesData.Add(iconsData);
            // make logic parts of action plan 
            var wildActions = new List<AbstractIntervalAction>();
            var destroyWildActions = new List<AbstractIntervalAction>();
            for (var reel = 0; reel < viewReels.Count; reel++)
            {
                var drawIcons = viewReels[reel];
                foreach (var wildIconIndex in WildIcons)
                {
                    var idx = drawIcons.IndexOf(wildIconIndex);
                    while (idx != -1 && ContainsReel(winLines, reel))
                    {
                        var iconIdx = WildEnumerator.GetIconIndex(wildIconIndex, reel, idx, viewReels);
                        var iconPos = WildEnumerator.GetIconPosition(wildIconIndex, reel, idx, viewReels);
                        if (WildEnumerator.WildSize == drawIcons.Count)
                        {
                            for (var symIdx = 0; symIdx < drawIcons.Count; symIdx++) drawIcons[symIdx] = wildIconIndex;
                        }
                        linesData[0].Wilds.Add(reel);
                        var activatorParameters = new ReelActivatorParameters(reel, iconPos, iconIdx, idx);
                        wildActions.Add(new FuncIntervalAction(() => { wildActivator.Start(activatorParameters); }, true));
                        wildActions.Add(ActionPlans.Delay(wildActivator.AnimationDuration(activatorParameters)));
                        destroyWildActions.Add(new FuncIntervalAction(() => { wildActivator.Stop(activatorParameters); }, true));
                        iconsData.IconsBatch.Add(new IconIndex(reel, iconPos, iconIdx, true));

                        var nextPos = iconPos + WildEnumerator.WildSize;
                        idx = nextPos >= drawIcons.Count ? -1 : drawIcons.IndexOf(wildIconIndex, nextPos);
                    }
                }
            }

            var winActions = new List<AbstractIntervalAction>();
            winActions.Add(new ParallelInterval(wildActions).WithId(StartWildsActionId));
            winActions.Add(ActionPlans.Sounds.Play(sounds.GetWinSound()));
            winActions.Add(ActionPlans.Line.StartLineAnimations(engine, lineRenderer, linesData, animationName, config.BlinkDuration, config.BlinkIterations,
                                                                WildIcons, WildEnumerator, viewReels, wildActivator));
            winActions.Add(new ParallelInterval(destroyWildActions));
            winActions.Add(ActionPlans.Sounds.Stop(sounds.GetWinSound()));
            return new EditableSequenceInterval(winActions, false);
        }

        /// <summary>
        /// Identical to the free-spin builder except that the line animation is limited to one
        /// blink iteration.
        /// </summary>
        public virtual AbstractIntervalAction BuildAutoSpinsLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            if (winLines.Count == 0)
            {
                var actions = new List<AbstractIntervalAction>();
                actions.Add(ActionPlans.Delay(config.NoWinDelay));
                return new EditableSequenceInterval(actions, false);
            }

            var linesData = new AnimationLinesData();
            var iconsData = new AnimationLinesDataItem();
            foreach (var winLine in winLines)
            {
                // load property of line animation
                if (winLine.LineIndex != 0)
                {
                    iconsData.LinesBatch.Add(lineModel.GetLine(winLine.LineIndex - 1));
                }
            }
            linesData.Add(iconsData);
            // make logic parts of action plan 
            var wildActions = new List<AbstractIntervalAction>();
            var destroyWildActions = new List<AbstractIntervalAction>();
            for (var reel = 0; reel < viewReels.Count; reel++)
            {
                var drawIcons = viewReels[reel];
                foreach (var wildIconIndex in WildIcons)
                {
                    var idx = drawIcons.IndexOf(wildIconIndex);
                    while (idx != -1 && ContainsReel(winLines, reel))
                    {
                        var iconIdx = WildEnumerator.GetIconIndex(wildIconIndex, reel, idx, viewReels);
                        var iconPos = WildEnumerator.GetIconPosition(wildIconIndex, reel, idx, viewReels);
                        if (WildEnumerator.WildSize == drawIcons.Count)
                        {
                            for (var symIdx = 0; symIdx < drawIcons.Count; symIdx++) drawIcons[symIdx] = wildIconIndex;
                        }
                        linesData[0].Wilds.Add(reel);
                        var activatorParameters = new ReelActivatorParameters(reel, iconPos, iconIdx, idx);
                        wildActions.Add(new FuncIntervalAction(() => { wildActivator.Start(activatorParameters); }, true));
                        wildActions.Add(ActionPlans.Delay(wildActivator.AnimationDuration(activatorParameters)));
                        destroyWildActions.Add(new FuncIntervalAction(() => { wildActivator.Stop(activatorParameters); }, true));
                        iconsData.IconsBatch.Add(new IconIndex(reel, iconPos, iconIdx, true));

                        var nextPos = iconPos + WildEnumerator.WildSize;
                        idx = nextPos >= drawIcons.Count ? -1 : drawIcons.IndexOf(wildIconIndex, nextPos);
                    }
                }
            }

            var winActions = new List<AbstractIntervalAction>();
            winActions.Add(new ParallelInterval(wildActions).WithId(StartWildsActionId));
            winActions.Add(ActionPlans.Sounds.Play(sounds.GetWinSound()));
            // The blink count is fixed at 1 here instead of config.BlinkIterations.
            winActions.Add(ActionPlans.Line.StartLineAnimations(engine, lineRenderer, linesData, animationName, config.BlinkDuration, 1, 
                                                                WildIcons, WildEnumerator, viewReels, wildActivator));
            winActions.Add(new ParallelInterval(destroyWildActions));
            winActions.Add(ActionPlans.Sounds.Stop(sounds.GetWinSound()));
            return new EditableSequenceInterval(winActions, false);
        }

        /// <summary>
        /// UseAnticipation picks between the anticipated stop, with anticipation config and
        /// activator, and the regular stop. Both end with the spin sound fading out.
        /// </summary>
        public virtual AbstractIntervalAction CheckAnticipationsBehavior(List<List<int>> viewReels, IAnticipationConfig anticipationConfig, ISpinConfig spinConfig, IReelSoundModel sounds)
        {
            if (spinConfig.UseAnticipation)
                return BuildStopAnticipatedSpinPlan(viewReels, anticipationConfig, spinConfig, sounds);
            else
                return BuildStopRegularSpinPlan(viewReels, spinConfig, sounds);
        }

        /// <summary>
        /// Free-spin stops use exactly the same choice as regular stops unless a subclass overrides
        /// this method.
        /// </summary>
        public virtual AbstractIntervalAction StopFreeSpinBehavior(List<List<int>> viewReels, IAnticipationConfig anticipationConfig, ISpinConfig spinConfig, IReelSoundModel sounds)
        {
            return CheckAnticipationsBehavior(viewReels, anticipationConfig, spinConfig, sounds);
        }
    }
}
