/*
 * Plays this game's free-spin scatter sequence with its own bonus music. The sequence locks and
 * disables the bottom panel, mutes the win sounds and fades the music in, then runs the scatter
 * line animation. Next it shows a trigger or retrigger popup with info panel messages and plays
 * the banner. Finally it fades the music out, restores the win sound volumes and re-enables the
 * panel. The music object is looked up once in OnInitialize and is shared by every scatter
 * animation the component builds.
 */
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.Machine.Components;
using Evtero.Ext;
using SOLMETOR.Core.ActionPlan;
using ActionPlans = SOLMETOR.Core.ActionPlan.ActionPlans;
using SOLMETOR.Slots.Game1006;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1015
{
    class AllAmericanSevensFreeSpinAnimationComponent : TrippleSweetsFreeSpinAnimationComponent
    {
        private SceneObject _pMusic;
        public AllAmericanSevensFreeSpinAnimationComponent(IGameContentProvider gameContentProvider, ScreenSettings screenSettings, MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory)
            : base(gameContentProvider, screenSettings, machineTable, eventAggregator, uiFactory, commandFactory)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _pMusic = GameEnvironment.RootScene.FindById<SceneObject>("BonusBackSound");
        }

        protected override AbstractIntervalAction CreateScatterAnimation(BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
        {
            var soundModel = GetRegularSoundModel() as SOLMETORReelSoundModel;
            // Carries the win sound model volume from the mute step to the restore step. Both
            // lambdas capture this local, so the restore reads the value saved when the sequence
            // ran, not this initial zero.
            var winSoundModelVolume = 0f;
            var scatterAction = apb.BuildScatterLineAnimation(current.WinLines, current.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.GameConfig.AnticipationConfig, GetRegularSoundModel());
            var actions = new List<AbstractIntervalAction>();
            // When FreeSpins.Count equals TotalFreeSpins only the trigger popup shows. Otherwise
            // the retrigger popup and two panel messages follow; for example, previous total 10
            // and current total 15 announces 5 more free games.
            if (current.FreeSpins.Count == current.TotalFreeSpins)
            {
                actions.Add(new FuncIntervalAction(async () =>
                {
                    await ShowPopup(CreateTrigerPopupSceneObject(current, previous));
                }));
            }
            else
            {
                actions.Add(new FuncIntervalAction(async () =>
                {
                    await ShowPopup(CreateRetrigerPopupSceneObject(current, previous));
                }));
                actions.Add(ClassicActionPlans.InfoPanel.FreeGamesRetriggered(EventAggregator));
                actions.Add(ActionPlans.Delay(2000));
                actions.Add(ClassicActionPlans.InfoPanel.MoreFreeGames(EventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins));
            }

            actions.Add(ActionPlans.Delay(2000));
            actions.Add(new AnimationAction(_banner, "free_spins"));

            actions.Add(new FuncIntervalAction(() =>
            {
                _pMusic.PostStateMachineEvent("fade_out");
                if (soundModel != null)
                {
                    // The player volume goes back to full rather than to a saved value, while the
                    // sound model volume returns to what the mute step stored.
                    soundModel.GetWinSound().Player.Volume = 1f;
                    soundModel.GetWinSound().SoundModel.Volume = winSoundModelVolume;
                }
            }));

            // Steps run in order: the panel is disabled before the mute and the music fade-in, and
            // it is enabled only after the popups, banner and volume restore have finished. If the
            // sound model is not a SOLMETORReelSoundModel, both volume steps are skipped.
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                {
                    EventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
                    EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                }),
                new FuncIntervalAction(() =>
                {
                    if (soundModel != null)
                    {
                        winSoundModelVolume = soundModel.GetWinSound().SoundModel.Volume;
                        soundModel.GetWinSound().SoundModel.Volume = 0f;
                        soundModel.GetWinSound().Player.Volume = 0f;
                    }
                    _pMusic.PostStateMachineEvent("fade_in");
                }),
                scatterAction,
                new SequenceInterval(actions),
                new FuncIntervalAction(() => EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing)));
        }
    }
}
