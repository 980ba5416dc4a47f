using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.Constants;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;
using System;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    /// <summary>
    /// Action plan строител за Rumble Kingdom
    /// Започва изцяло да наследява ClassicActionPlanBuilder класа, но си остават някои части специфични само за тази игра
    /// </summary>
    internal class RumbleReelsActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RumbleReelsActionPlanBuilder(ReelEngine engine,
            SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator,
            int gapIndex, //Индекс на празния елемент на рийлсите
            string animationName, 
            IReelAnimationActivator anticipatorActivator,
            IReelAnimationActivator wildActivator,
            IReelAnimationActivator featureActivator,
            SlotStateProvider slotState,
            List<int> wildIcons,
            List<int> scatterIcons,
            SlotInfoMessage slotInfoMessage,
            IWildEnumerator wildEnumerator,
            BetManager betManager,
            ClassicAnticipationModel anticipationModel
            )
            : base(engine, linesSceneObject, eventAggregator, gapIndex,
                animationName, anticipatorActivator, wildActivator, featureActivator, slotState,
                wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        /// <summary>
        /// Анимиране на печелившите линии - всяка линия се анимира поотделно, една след друга
        /// </summary>
        public AbstractIntervalAction BuildCustomLinesAnimation(List<Line> winLines, List<List<int>> viewReels, IReelSoundModel sounds, List<SceneObject> reelsEffects = null)
        {
            // With no winning lines an empty action is returned, so callers can still sequence it
            // without a null check.
            if (winLines.Count < 1)
            {
                return new EmptyIntervalAction();
            }

            //Изявяваме списък в който да съхраняваме линиите - ще го сортираме - от най-голямата към най-малката печалба, което
            //е важно когато има няколко печеливши линии с една и съща икона и анимирането на линиите трябва да протече в
            //низходящ ред
            List<Line> linesToAnimate = winLines.ToList();
            // Sorted on a copy so the caller's list keeps its order; highest win first, so lines
            // sharing an icon animate in descending payout.
            linesToAnimate.Sort((x, y) => y.WinAmount.CompareTo(x.WinAmount));

            //Създаваме си поредица с Action-и които ще се изпълняват паралелно, с первият е за информационния панел (който е винаги същия)
            List<AbstractIntervalAction> parallelSeria = new List<AbstractIntervalAction>()
            {
                ClassicActionPlans.InfoPanel.Win(_eventAggregator)
            };
            // All lines are shown together in one parallel step before the per-line pass hides
            // them again.
            foreach (var line in linesToAnimate)
            {
                parallelSeria.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
            }

            //Евентуална анимация на рамката за фрийспиновете
            if (reelsEffects != null)
            {
                //Помощната лямбда функция за запускане на анимцията на рамката
                Action lambdaStartMethod = () =>
                {
                    foreach (var effect in reelsEffects)
                    {
                        effect.PostStateMachineEvent("fs_frame");
                    }
                };

                // The frame switch to "fs_frame" runs alongside the line display, only when frame
                // effects were passed.
                parallelSeria.Add(new FuncIntervalAction(lambdaStartMethod, true));
            }

            //Появяват се линиите
            var a1 = new List<AbstractIntervalAction>()
            {
                new ParallelInterval(parallelSeria),
                ReelsEngine.BaseGame.ActionPlans.Delay(1500)
            };

            //Евентуална анимация на рамката за фрийспиновете - рамката се връща в светещо състояние
            if (reelsEffects != null)
            {
                //Помощната лямбда функция за спиране на анимцията на рамката
                Action lambdaStopMethod = () =>
                {
                    foreach (var effect in reelsEffects)
                    {
                        effect.PostStateMachineEvent("lighted_frame");
                        // Ending the state's enter action settles the frame in its lit state at
                        // once instead of waiting out a transition.
                        effect.StateMachine.FindStateById("lighted_frame")?.EnterAction.End();
                    }
                };

                a1.Add(new FuncIntervalAction(lambdaStopMethod, true));
            }

            //Context to the reels configuration - контекст към конфигурациятя на рийлсите
            IReelsConfig reelConfig = engine.ReelConfig;

            //Последната част на изпълнението - анимира се всяка линия поред, като следващата се активира след като
            //се изпълни предишната
            foreach (Line line in linesToAnimate)
            {
                // Each line starts from a clean board: every line drawing is hidden before this
                // line's icons animate.
                a1.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
                a1.Add(GetInfoPanelAnimation(viewReels, line));

                List<AbstractIntervalAction> s = new List<AbstractIntervalAction>();

                // The delay grows across the line, each step at least the current icon's animation
                // length plus 10 ms, so later icons wait longer; e.g. durations 400 and 300 give
                // delays 410 and 420.
                int i = 0;
                foreach (int position in line.IconsIndexes)
                {
                    // Positions are row-major over the reels: with 5 reels, position 7 is reel 2,
                    // row 1.
                    int reelNumber = position % reelConfig.ReelCount;
                    int lineNumber = position / reelConfig.ReelCount;
                    int iconIndex = viewReels[reelNumber][lineNumber];
                    // Gap cells have no icon to animate and are skipped.
                    if (iconIndex != _gapIndex)
                    {
                        string animationName = GetAnimationName(iconIndex, reelNumber, lineNumber, line);

                        SceneObject icon = engine.IconModel.Icon(reelNumber, iconIndex, true);

                        i = Math.Max(i, icon.Actions[animationName].DurationInMilliseconds) + 10;
                        s.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));
                        s.Add(ReelsEngine.BaseGame.ActionPlans.Delay(i));
                    }
                }
                // The same sequence for this line is played three times before moving to the next
                // line.
                for (int j = 0; j < 3; j++)
                {
                    a1.Add(new SequenceInterval(s));
                }
                // Stops whatever icon animations are still running so they do not bleed into the
                // next line.
                a1.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
            }
            a1.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
            SequenceInterval result = new SequenceInterval(a1);
            return result;
        }

        public override AbstractIntervalAction BuildRegularLineAnimation(
            List<Line> winLines,
            List<List<int>> viewReels,
            ISpinConfig config,
            IReelSoundModel sounds)
        {
            SoundPlayerSceneObject winSound = sounds.GetWinSound();
            // Frame effects are not passed here, so the regular game never touches the free-spins
            // frame.
            AbstractIntervalAction animation = BuildCustomLinesAnimation(winLines, viewReels, sounds);

            // The line animation repeats; the win sound is stopped only once the repeat ends.
            return new SequenceInterval(
                new EmptyIntervalAction { DurationInMilliseconds = 500 },
                ReelsEngine.BaseGame.ActionPlans.Sounds.Play(winSound),
                new RepeatInterval(animation),
                ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(winSound));
        }

        public AbstractIntervalAction BuildFreeSpinsLineAnimation(
            List<Line> winLines,
            List<List<int>> viewReels,
            ISpinConfig config,
            IReelSoundModel sounds,
            bool lastSpin,
            List<SceneObject> reelsEffects)
        {
            // On the last free spin the regular, repeating animation is used, without the frame
            // effects.
            if (lastSpin)
            {
                return BuildRegularLineAnimation(winLines, viewReels, config, sounds);
            }

            AbstractIntervalAction animation = BuildCustomLinesAnimation(winLines, viewReels, sounds, reelsEffects);


            // Unlike the regular path the animation plays once, not repeated.
            return new SequenceInterval(
                new EmptyIntervalAction { DurationInMilliseconds = 50 },
                ReelsEngine.BaseGame.ActionPlans.Sounds.Play(sounds.GetWinSound()),
                animation,
                ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(sounds.GetWinSound()));
        }

        /// <summary>
        /// Извличане на име на анимция за конкртен тип символ - това определянe пред-дефинирано е в базовия клас
        /// За RumbleKingdom обаче има малки разлики - добавя се нова анимация "slow"
        /// </summary>
        protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine)
        {
            string animationName = "light";

            if (iconIndex == (int)GameIcon.FIRE_RED)
            {
                // The red fire icon uses "fast" when its line has more than one icon, "slow" when
                // it stands alone; every other icon uses "light".
                animationName = winLine.IconsIndexes.Count > 1 ? "fast" : "slow";
            }

            return animationName;
        }

        public override AbstractIntervalAction BuildScatterLineAnimation(
                  List<Line> winLines,
                  List<List<int>> viewReels,
                  ISpinConfig config,
                  IAnticipationConfig anticipatorConfig,
                  IReelSoundModel sounds)
        {
            // Holds the plan open with an effectively endless wait until the win sound finishes.
            EmptyIntervalAction delayAction = new EmptyIntervalAction(int.MaxValue);

            SoundPlayerSceneObject winSound = sounds.GetWinSound();

            List<AbstractIntervalAction> parallelSeria = new List<AbstractIntervalAction>()
            {
                ClassicActionPlans.InfoPanel.SetText(_eventAggregator, "FREE SPINS AWARDED!")
            };
            foreach (var line in winLines.Cast<ClassicLine>().ToList())
            {
                parallelSeria.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
            }

            // Shortening and ending the wait when the sound finishes is what lets this plan
            // complete; each call adds another handler to the same player.
            winSound.Player.PlayingFinished += () =>
            {
                delayAction.DurationInMilliseconds = 1;
                delayAction.End();
            };

            return new SequenceInterval(
                new EmptyIntervalAction { DurationInMilliseconds = 50 },
                ReelsEngine.BaseGame.ActionPlans.Sounds.Play(winSound),
                new SequenceInterval(parallelSeria),
                delayAction);
        }

        /// <summary>
        /// Отложено изграждане на плана за стартиране на завъртането
        /// </summary>
        public override AbstractIntervalAction BuildStartSpinPlan(
            ISpinConfig config,
            IReelSoundModel sounds,
            IAnticipationConfig anticipatorConfig)
        {

            // Deferred so the base plan is built when the action runs, reading state as it is then
            // rather than at build time.
            return new LazyAction(() => base.BuildStartSpinPlan(config, sounds, anticipatorConfig));
        }

        /// <summary>
        /// Вкл, изкл пре-анимацията
        /// </summary>
        public void SetPriorityEnable(bool value)
        {
            // Has an effect only when the anticipation model is the game-specific one; otherwise
            // the call does nothing.
            RumbleReelsAnticipationModel rumbleReelsAnticipationModel = _anticipationModel as RumbleReelsAnticipationModel;

            if (rumbleReelsAnticipationModel != null)
            {
                rumbleReelsAnticipationModel.PriorityEnable = value;
            }
        }
    }
}
