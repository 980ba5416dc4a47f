/*
 * Drives the free-spin presentation for this slot: it switches the banner, the spin sounds and the
 * reel icon artwork between regular and free-spin looks, and builds the scatter, trigger,
 * retrigger and win popups. Free-spin mode is entered either by OnBeginFreeSpins or by the exit of
 * free-spin recovery, and it is left in OnSpinsComplete, which undoes the sound and icon changes.
 * Icon switching shifts drawable indexes on the stopped reel entities by 12 and sets the
 * enumerator flag so that icons generated afterwards match. Popups are loaded from the content
 * manager obtained in OnInitialize, so they can only be built after initialization and before
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components.Animation;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Models;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    class HippolytaFreeSpinAnimationComponent : FreeSpinAnimationComponent
    {
        readonly IGameContentProvider _gameContentProvider;
        readonly ScreenSettings _screenSettings;

        /// <summary>
        /// Set in OnInitialize and disposed in OnDispose; the three popup builders read from it.
        /// </summary>
        ResourceHierarchyHolder _contentManager;

        public HippolytaFreeSpinAnimationComponent(MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory,
            IGameContentProvider gameContentProvider, ScreenSettings screenSettings)
            : base(machineTable, eventAggregator, uiFactory, commandFactory)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _contentManager = _gameContentProvider.GameContentManagers(GameId);
            // Restoring a session in the middle of free spins does not go through
            // OnBeginFreeSpins, so this handler reapplies the free-spin look once recovery ends.
            GameEnvironment.GameStateMachine.FreeSpinRecovery.Exited += OnFreeSpinRecoveryExited;
        }

        protected override void OnDispose()
        {
			_contentManager.Dispose();
            base.OnDispose();
        }

        void OnFreeSpinRecoveryExited()
        {
            SwitchIconsBackground(true);
            
            GameEnvironment.RootScene.FindById<SceneObject>("Banner").PostStateMachineEvent("st_fs");

			// Mutes the start-spin sound and restarts the anticipation sound as a loop; when there
			// is no anticipation sound, the start sound keeps its volume.
			var regularSoundModel = GetRegularSoundModel();
			var startActionSound = regularSoundModel.GetStartSpinSound();
			var anticipationSound = regularSoundModel.GetAnticipatorSound (Params.Reels, 0);
			if (anticipationSound != null)
			{
				startActionSound.SoundModel.Volume = 0.0f;
				anticipationSound.Stop ();
				anticipationSound.Loop = true;
				anticipationSound.Play ();
			}
        }

        protected override void OnSpinsComplete(SpinResponseEx current, SpinResponseEx previous)
        {
            // Puts icons back to regular artwork before the base completion runs, so the win popup
            // appears over regular reels.
            SwitchIconsBackground(false);
            
            GameEnvironment.RootScene.FindById<SceneObject>("Banner").PostStateMachineEvent("st_0");

			var regularSoundModel = GetRegularSoundModel();
			var startActionSound = regularSoundModel.GetStartSpinSound();
			var anticipationSound = regularSoundModel.GetAnticipatorSound (Params.Reels, 0);

            // Volume is restored unconditionally, even though it was only lowered when an
            // anticipation sound existed.
            startActionSound.SoundModel.Volume = 1.0f;
			if (anticipationSound != null)
                anticipationSound.Stop();

            base.OnSpinsComplete(current, previous);
        }
			
        protected override void OnBeginFreeSpins()
        {
            GameEnvironment.RootScene.FindById<SceneObject>("Banner").PostStateMachineEvent("st_fs");

			var regularSoundModel = GetRegularSoundModel();
			var startActionSound = regularSoundModel.GetStartSpinSound();
			var anticipationSound = regularSoundModel.GetAnticipatorSound (Params.Reels, 0);
			if (anticipationSound != null)
			{
				startActionSound.SoundModel.Volume = 0.0f;
				anticipationSound.Stop ();
				anticipationSound.Loop = true;
				anticipationSound.Play ();
			}
				
            base.OnBeginFreeSpins();
        }

        protected override AbstractIntervalAction CreateScatterAnimation(BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
        {
            // True whenever the remaining free spins differ from the total; on the spin that
            // awards them, the two counts are equal and this is false.
            var isFirstSpin = current.FreeSpins.Count != current.TotalFreeSpins;

			AbstractIntervalAction animAction = (apb as HippolytaActionPlanBuilder).BuildScatterLineAnimation(current.WinLines, current.ViewReels, 
				isFirstSpin, GameEnvironment.GameConfig.FreeSpinConfig, GetRegularSoundModel());

            var list = new List<AbstractIntervalAction>();
            // When the counts match, the scatter animation plays before the trigger popup and
            // icons switch afterwards; otherwise the retrigger popup comes first and the icons are
            // already in free-spin form.
            if (!isFirstSpin)
            {
                list.Add(animAction);
                list.Add(ShowPopupAction(CreateTrigerPopupSceneObject(current, previous)));
            }
            else
            {
                list.Add(ShowPopupAction(CreateRetrigerPopupSceneObject(current, previous)));
                list.Add(animAction);
            }
            // Adds a 500 ms pause after the popup and animation before the panel is re-enabled.
            list.Add(new EmptyIntervalAction(500));

            if (!isFirstSpin)
            {
                list.Add(new FuncIntervalAction(() =>
                {
                    SwitchIconsBackground(true);
                }));
            }

            // Wraps the steps so that the bottom panel is force-unlocked and disabled for the
            // whole animation and enabled again only at the end.
            var result = new SequenceInterval(
                new FuncIntervalAction(() =>
                {
                    EventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
                    EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                }),
                new SequenceInterval(list),
                new FuncIntervalAction(() => EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing))
                );

            return result;
        }

        protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
            // Returns no popup when nothing was won in free spins.
            if (current.FreeSpinsAmount == 0) return null;
			// The "@" in the file name is replaced with the screen's aspect string, so each aspect
			// ratio loads its own layout.
			var result = _contentManager.Map["common/popups"].Load<SceneObject> ("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            result.Initialize();
            result.FindById<TextRendererSceneObject>("WinText").EditedLine.Text = 
                current.FreeSpinsAmount.ToShortenedString(6, "#,0", true);
            return result;
        }

        SceneObject CreateTrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
			var result = _contentManager.Map["common/popups"].Load<SceneObject> ("sceneBonusAwarded@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            result.Initialize();
            return result;
        }

        SceneObject CreateRetrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
        {
			var result = _contentManager.Map["common/popups"].Load<SceneObject> ("sceneRetriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            result.Initialize();
            return result;
        }

        AbstractIntervalAction ShowPopupAction(SceneObject popup)
        {
            // The 10,000,000 ms wait only keeps the sequence from moving on; the async step
            // shortens and ends it once the popup is removed, so the next action starts when the
            // popup finishes.
            var waitAction = new EmptyIntervalAction(10000000);

            var action = new SequenceInterval(
                new FuncIntervalAction(async () =>
                {
                    await ShowPopup(popup);
                    waitAction.DurationInMilliseconds = 0;
                    waitAction.End();
                }),
                waitAction
                );

            return action;
        }

        protected override async Task ShowPopup(SceneObject popup)
        {
            Canvas.AddChild(popup);

            // The popup stays on the canvas for the length of its "appearance" action, timed
            // against the canvas frame pulse, and is then removed.
            await GameTimer.Wait(popup.Actions["appearance"].DurationInMilliseconds, Canvas.FramePulse);
            Canvas.RemoveChild(popup);
        }

        void SwitchIconsBackground(bool isFreeSpins)
        {
            // Regular icons use drawable indexes 0 to 11 and free-spin variants 12 and up; for
            // example, index 3 becomes 15 when entering free spins and 15 becomes 3 when leaving.
            var delta = isFreeSpins ? 12 : -12;
            // Requires the environment's enumerator to be a HippolytaIconEnumerator; the flag
            // makes newly generated icons use the same offset as the ones shifted here.
            var iconEnumerator = GameEnvironment.IconEnumerator as HippolytaIconEnumerator;
			var reelEngine = GameEnvironment.ReelEngine;
            iconEnumerator.IsFreespins = isFreeSpins;
            for (var reel = 0; reel < Params.Reels; reel++)
            {
                for (var row = 0; row < Params.Lines; row++)
                {
                    var entity = reelEngine.GetStopedEntity(reel, row);
                    var drawableIndex =
                        reelEngine.EntitiesEngine.GetComponentIndex(
                            ReelsEngine.Components.ComponentNames.DrawableIndex);
                    var index = entity.Get<int>(drawableIndex);
					// Only indexes on the wrong side of 12 are shifted, so calling this twice with
					// the same mode leaves icons unchanged, because an index of 15 stays 15.
					if ((index > 11 && !isFreeSpins) ||
						(index < 12 && isFreeSpins)
					   )
					{
						entity.Set(drawableIndex, index + delta);
					}
                }
            }
        }

        #region iPad
        void ipb()
        {
            SwitchIconsBackground(true);
        }
        void ipc()
        {
            EventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
            EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
        }
        void ipd()
        {
            EventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
        }
        #endregion
    }
}
