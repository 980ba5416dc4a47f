/*
 * Drives the free-spin presentation for this machine. On entry it shows the banner and background,
 * starts a pulse timer and lights the reel frames. For each free spin it picks a third-reel
 * anticipation type and braking multipliers and pushes them into the shared FruitnadoReelEngine.
 * At the end it restores the defaults and shows a win popup. Its state is held in fields between
 * state-machine callbacks, so the values set when bonus mode is entered or recovered are the ones
 * that the spin and end steps later read and reset.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032.Systems;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.States;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components.Actions;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.InfoPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	internal class FruitnadoFreeSpinAnimationComponent : FreeSpinAnimationComponent
	{
		private readonly IGameContentProvider _gameContentProvider;

		private readonly ScreenSettings _screenSettings;

		/// <summary>
		/// Starting and reset value for _shakeChance, compared against a draw of 0 to 99.
		/// </summary>
		private const int DefaultShakeChance = 70;

		/// <summary>
		/// Keys 0 to 2 all map to 1f. This is the baseline for each spin and is restored when free
		/// spins end. GetFsAnticipationConfig copies it, so the per-spin change to key 2 never
		/// alters this instance.
		/// </summary>
		private readonly Dictionary<int, float> DefaultBrakingVelocityMultiplier = new Dictionary<int, float>
		{
			{
				0,
				1f
			},
			{
				1,
				1f
			},
			{
				2,
				1f
			}
		};

		/// <summary>
		/// Values cast to AnticipationType. GetNextAnticipationType deals them in shuffled rounds
		/// so each value appears once per round.
		/// </summary>
		private readonly List<int> DefaultAnticipationList = new List<int>
		{
			0,
			1,
			2
		};

		private SceneObject _banner;

		private SceneObject _background;

		private FruitnadoReelEngine _engine;

		private int _shakeChance;

		private ResourceHierarchyHolder _cmp;

		/// <summary>
		/// -1 means no round has been dealt yet. GetNextAnticipationType builds the list on the
		/// first call that sees this value.
		/// </summary>
		private int _thirdReelAnticipationIndex;

		private List<int> _thirdReelAnticipationTypes;

		private ReelsEngine.BaseGame.StateMachine.GameStateMachine<SpinResponseEx> _sm;

		private GameTimer _timer;

		private int _timerCounter;

		private int _pulseChance;

		public FruitnadoFreeSpinAnimationComponent(MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory, IGameContentProvider gameContentProvider, ScreenSettings screenSettings)
			: base(machineTable, eventAggregator, uiFactory, commandFactory)
		{
			_gameContentProvider = gameContentProvider;
			_screenSettings = screenSettings;
			_shakeChance = DefaultShakeChance;
		}

		/// <summary>
		/// Cached scene objects and the content map are looked up once here, and every later
		/// animation reads them. The lazy end animation captures brainBuilder so the plan is only
		/// built when that state is reached.
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();
			ClassicActionPlanBuilder brainBuilder = GameEnvironment.GetActionPlanBuilder<ClassicActionPlanBuilder>();
			_engine = GameEnvironment.ReelEngine as FruitnadoReelEngine;
			SceneObject rootScene = GameEnvironment.RootScene;
			_banner = rootScene.FindById<SceneObject>("Banner");
			_background = rootScene.FindById<SceneObject>("Background");
			_cmp = _gameContentProvider.GameContentManagers(GameId);
			// Forces the first call to GetNextAnticipationType to create and shuffle the
			// anticipation list.
			_thirdReelAnticipationIndex = -1;
			_sm = GameEnvironment.GameStateMachine;
			_sm.EndOfFreeSpins.ParamedEntered += EndOfFreeSpins_ParamedEntered;
			_sm.FreeSpinRecovery.ParamedEntered += FreeSpinRecovery_ParamedEntered;
			_sm.StopToEndFreeSpin.SetLazyAnimation((SpinResponseEx r) => CreateLastFreeSpinAnimation(brainBuilder, r));
		}

		/// <summary>
		/// Stops the pulse timer and unsubscribes the handlers added in OnInitialize so the state
		/// machine no longer calls into a stopped component.
		/// </summary>
		protected override void OnStop()
		{
			base.OnStop();
			StopBackPulseAnimation();
			_sm.EndOfFreeSpins.ParamedEntered -= EndOfFreeSpins_ParamedEntered;
			_sm.FreeSpinRecovery.ParamedEntered -= FreeSpinRecovery_ParamedEntered;
		}

		private void EndOfFreeSpins_ParamedEntered(SpinResponseEx current, SpinResponseEx previous)
		{
			EnableReelsEffects(0);
		}

		private void FreeSpinRecovery_ParamedEntered(SpinResponseEx curResponse, SpinResponseEx prevResponse)
		{
			EnableReelsEffects(1);
			// On recovery the resumed win total is seeded from the response's accumulated
			// free-spin amount.
			EventAggregator.SetResumedWinAmount.OnNext(curResponse.FreeSpinsAmount);
		}

		private AbstractIntervalAction CreateLastFreeSpinAnimation(ClassicActionPlanBuilder apb, SpinResponseEx response)
		{
			AbstractIntervalAction plan = apb.BuildFreeSpinsLineAnimation(response.WinLines, response.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.FreeSpinSoundModel, doPlayWinSideOverlay: false);
			// Disables the bottom panel first, then plays the final spin's line animation with the
			// win side overlay turned off.
			return new SequenceInterval(new FuncIntervalAction(delegate
			{
				EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
			}), plan);
		}

		protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
		{
			// A zero total produces no popup object at all.
			if (current.FreeSpinsAmount == 0.0)
			{
				return null;
			}
			IContentManager contentManager = _cmp.Map["common/popups"];
			// The '@' placeholder is replaced with the screen's aspect string, so one asset name
			// resolves to a layout for each screen ratio.
			SceneObject sceneObject = contentManager.Load<SceneObject>("sceneJackpotWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			BitmapTextSceneObject bitmapTextSceneObject = sceneObject.FindById<BitmapTextSceneObject>("WinText");
			bitmapTextSceneObject.Text = current.FreeSpinsAmount.ToShortenedString(6, "#,0");
			sceneObject.Initialize();
			return sceneObject;
		}

		protected override async Task ShowPopup(SceneObject popup)
		{
			// The outro sound is optional: if the sound model is not a FruitnadoSoundModel, the
			// popup still shows for 3500 without audio.
			SoundPlayerSceneObject bonusOutroSound = (GameEnvironment.FreeSpinSoundModel as FruitnadoSoundModel)?.GetBonusOutroSound();
			bonusOutroSound?.Play();
			base.Canvas.AddChild(popup);
			await GameTimer.Wait(3500, base.Canvas.FramePulse);
			base.Canvas.RemoveChild(popup);
			bonusOutroSound?.Stop();
		}

		protected override AbstractIntervalAction OnEndFreeSpins()
		{
			// Puts a reset step ahead of the base end plan. The background is hidden, pulsing
			// stops, the shake chance returns to 70, and the engine gets back the default
			// multipliers that MakeRequestToStopFreeSpinsAnimation overrode for each spin.
			AbstractIntervalAction plan = base.OnEndFreeSpins();
			return new SequenceInterval(new FuncIntervalAction(delegate
			{
				HideFreeSpinBack();
				StopBackPulseAnimation();
				_shakeChance = DefaultShakeChance;
				_engine.SetStartBrakingVelocityMultiplier(DefaultBrakingVelocityMultiplier);
			}), plan);
		}

		/// <summary>
		/// Runs as async void. It puts the banner and background straight into their shown states
		/// without the appearance animation and starts the pulse timer. It then waits for the
		/// unplayed-bonus prompt to finish, and only after that resumes the state machine.
		/// </summary>
		protected override async void OnFreeSpinRecoveryEntered()
		{
			RecoverFreeSpinBack();
			InitBackPulseAnimation();
			ReelsEngine.BaseGame.StateMachine.GameStateMachine<SpinResponseEx> sm = GameEnvironment.GameStateMachine;
			int bonusImageUrl = Params.BonusIcons[0];
			string bonusIconTitle = "YOU HAVE AN UNPLAYED BONUS WAITING FOR YOU.";
			Task task = _showUnplayedFreeSpinsCommand.Execute(base.ViewContext, GameEnvironment, base.StopToken, bonusImageUrl, bonusIconTitle);
			await task;
			sm.Resume();
		}

		/// <summary>
		/// Restarts from a count of zero and a pulse chance of 10, using a repeating timer with a
		/// 1000 interval. Calling it again replaces _timer without unsubscribing the previous one.
		/// </summary>
		private void InitBackPulseAnimation()
		{
			_timerCounter = 0;
			_pulseChance = 10;
			_timer = new GameTimer(1000f, GameTimer.TimerMode.Repeat);
			_timer.Elapsed += OnTimerElapsed;
			_timer.Start();
		}

		/// <summary>
		/// Once the counter reaches 5, every tick draws until a pulse succeeds, and each failure
		/// adds 10. Example: the draws at counts 5, 6 and 7 use chances of 10, 20 and 30. A success
		/// resets the counter and sets _shakeChance to 10, but _pulseChance keeps its raised value.
		/// </summary>
		private void OnTimerElapsed()
		{
			_timerCounter++;
			if (_timerCounter >= 5)
			{
				// Next(0, 100) returns 0 to 99, so a chance of 10 passes for 11 of the 100 values.
				if (new Random().Next(0, 100) <= _pulseChance)
				{
					PulseFreeSpinBack();
					_timerCounter = 0;
					_shakeChance = 10;
				}
				else
				{
					_pulseChance += 10;
				}
			}
		}

		/// <summary>
		/// Safe to call repeatedly. With no timer running it only clears the field.
		/// </summary>
		private void StopBackPulseAnimation()
		{
			if (_timer != null)
			{
				_timer.Stop();
				_timer.Elapsed -= OnTimerElapsed;
			}
			_timer = null;
		}

		protected override AbstractIntervalAction CreateFreeSpinToMakeRequestAnimation(ClassicActionPlanBuilder apb)
		{
			ReelsEngine.BaseGame.StateMachine.GameStateMachine<SpinResponseEx> sm = GameEnvironment.GameStateMachine;
			return new SequenceInterval(apb.BuildFreeSpinPlan(GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.FreeSpinSoundModel, GameEnvironment.GameConfig.AnticipationConfig), new FuncIntervalAction(delegate
			{
				EnableReelsEffects(1);
				if (sm.FreeSpin.CurrentResponse.TotalFreeSpins > 0)
				{
					// Counts the spin about to start. Example: TotalFreeSpins 10 with 10 remaining
					// gives "FREE SPIN: 1".
					int spinNumber = sm.FreeSpin.CurrentResponse.TotalFreeSpins - sm.FreeSpin.CurrentResponse.FreeSpins.Count + 1;
					string message = $"FREE SPIN: {spinNumber}";
					EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(message));
				}
			}));
		}

		protected override AbstractIntervalAction CreateFreeSpinAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
		{
			// The spin that opens the bonus has no line animation of its own.
			if (response.FreeSpins.IsBegin)
			{
				return new EmptyIntervalAction();
			}
			// A no-win spin with spins remaining only updates the info panel and waits NoWinDelay.
			if (response.WinLines.Count < 1 && response.FreeSpins.Count > 0)
			{
				return new ParallelInterval(new FuncIntervalAction(delegate
				{
					// Counts spins already played. Example: total 10 with 7 remaining shows "FREE
					// SPIN: 3". When no spin has been played yet, no message is shown.
					int spinsPlayed = response.TotalFreeSpins - response.FreeSpins.Count;
					if (response.TotalFreeSpins > 0 && spinsPlayed > 0)
					{
						string message = $"FREE SPIN: {spinsPlayed}";
						EventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(message));
					}
				}), new DelayAction(GameEnvironment.GameConfig.FreeSpinConfig.NoWinDelay));
			}
			List<SceneObject> reelsFrames = new List<SceneObject>();
			for (int index = 0; index < GameEnvironment.ReelConfig.ReelCount; index++)
			{
				reelsFrames.Add(GameEnvironment.RootScene.FindById<SceneObject>($"ReelFrame{index}"));
			}
			// The flag is true on the last free spin, when no spins remain. The reel frames are
			// passed in so the builder can animate them.
			return (apb as FruitnadoActionPlanBuilder)?.BuildFreeSpinsLineAnimation(response.WinLines, response.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.FreeSpinSoundModel, response.FreeSpins.Count == 0, reelsFrames);
		}

		protected override AbstractIntervalAction MakeRequestToStopFreeSpinsAnimation(BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
		{
			FruitnadoFreeSpinAnticipationConfig fsAnticipationConfig = GetFsAnticipationConfig();
			// The braking multipliers must reach the engine before the stop plan runs, because the
			// engine keeps them until OnEndFreeSpins restores the defaults.
			_engine.SetStartBrakingVelocityMultiplier(fsAnticipationConfig.BrakingVelocityMultiplier);
			AbstractIntervalAction plan = (apb as FruitnadoActionPlanBuilder)?.BuildStopAnticipatedFreeSpinPlan(current.ViewReels, GameEnvironment.GameConfig.AnticipationConfig, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.FreeSpinSoundModel, fsAnticipationConfig);
			return new SequenceInterval(new FuncIntervalAction(delegate
			{
				EnableReelsEffects(1);
			}), plan);
		}

		protected override AbstractIntervalAction CreateScatterAnimation(BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
		{
			AbstractIntervalAction original = base.CreateScatterAnimation(apb, current, previous);
			// The setup step runs first, then a 3000 delay, then the base scatter animation, and
			// finally the frames are lit. The staggered frame animation runs in parallel from the
			// start.
			SequenceInterval plan = new SequenceInterval(new FuncIntervalAction(delegate
			{
				EventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
				InitBackPulseAnimation();
				PlayStartBonusSound();
				ShowFreeSpinBack();
			}), ActionPlans.Delay(3000), original, new FuncIntervalAction(delegate
			{
				EnableReelsEffects(1);
			}));
			return new ParallelInterval(plan, ReelsEffectsAnimation());
		}

		private void PlayStartBonusSound()
		{
			(GameEnvironment.FreeSpinSoundModel as FruitnadoSoundModel)?.GetBonusIntroSound().Play();
		}

		private FruitnadoFreeSpinAnticipationConfig GetFsAnticipationConfig()
		{
			// Each call advances the anticipation sequence, starts from a fresh copy of the
			// default multipliers, and creates a new third-frame action.
			FruitnadoFreeSpinAnticipationConfig fruitnadoFreeSpinAnticipationConfig = new FruitnadoFreeSpinAnticipationConfig
			{
				ThrirdReelAnticipationType = GetNextAnticipationType(),
				BrakingVelocityMultiplier = new Dictionary<int, float>(DefaultBrakingVelocityMultiplier),
				ThridFrameAction = CreateThirdFrameAction()
			};
			switch (fruitnadoFreeSpinAnticipationConfig.ThrirdReelAnticipationType)
			{
			case AnticipationType.BRAKING:
				// BRAKING sets reel 2 to the last DicreaseVelocity multiplier. OVERFLOW uses its
				// negative. Any other type leaves reel 2 at 1f.
				fruitnadoFreeSpinAnticipationConfig.BrakingVelocityMultiplier[2] = FruitnadoAnticipationModel.DicreaseVelocity[FruitnadoAnticipationModel.DicreaseVelocity.Count - 1].Item1;
				break;
			case AnticipationType.OVERFLOW:
				fruitnadoFreeSpinAnticipationConfig.BrakingVelocityMultiplier[2] = 0f - FruitnadoAnticipationModel.DicreaseVelocity[FruitnadoAnticipationModel.DicreaseVelocity.Count - 1].Item1;
				break;
			}
			return fruitnadoFreeSpinAnticipationConfig;
		}

		private AnticipationType GetNextAnticipationType()
		{
			if (_thirdReelAnticipationIndex == -1)
			{
				_thirdReelAnticipationTypes = new List<int>(DefaultAnticipationList);
				_thirdReelAnticipationTypes.Shuffle();
			}
			// When the index passes the end of the list, a new round begins. It is reshuffled
			// until its first value differs from the previous round's last, so the same type never
			// plays twice in a row across rounds. Example: if a round ends with 2, the next round
			// cannot start with 2.
			_thirdReelAnticipationIndex++;
			if (_thirdReelAnticipationIndex >= _thirdReelAnticipationTypes.Count)
			{
				_thirdReelAnticipationIndex = 0;
				int previousLastType = _thirdReelAnticipationTypes[_thirdReelAnticipationTypes.Count - 1];
				_thirdReelAnticipationTypes.Shuffle();
				while (previousLastType == _thirdReelAnticipationTypes[0])
				{
					_thirdReelAnticipationTypes.Shuffle();
				}
			}
			return (AnticipationType)_thirdReelAnticipationTypes[_thirdReelAnticipationIndex];
		}

		private void ShowShakingReels(SpinResponseEx response)
		{
			// Shaking is only considered after more than two free spins have been played. A miss
			// raises the chance by 10, and a hit queues a shake and resets the chance to 70.
			if (response.TotalFreeSpins - response.FreeSpins.Count > 2)
			{
				if (new Random().Next(0, 100) <= _shakeChance)
				{
					_engine.AddShakingAfterReelsStop();
					_shakeChance = DefaultShakeChance;
				}
				else
				{
					_shakeChance += 10;
				}
			}
		}

		private void ShowFreeSpinBack()
		{
			SceneObjectExtensions.PostStateMachineEvent(_banner, "fs_show");
			SceneObjectExtensions.PostStateMachineEvent(_background, "appearance");
		}

		/// <summary>
		/// Async void. It waits for the background's "play" animation to complete before posting
		/// "show". The caller continues immediately.
		/// </summary>
		private async void PulseFreeSpinBack()
		{
			await _background.WaitForAnimationComplete("play");
			SceneObjectExtensions.PostStateMachineEvent(_background, "show");
		}

		/// <summary>
		/// Posts the shown states directly, skipping the "appearance" transition used by
		/// ShowFreeSpinBack.
		/// </summary>
		private void RecoverFreeSpinBack()
		{
			SceneObjectExtensions.PostStateMachineEvent(_banner, "fs_show");
			SceneObjectExtensions.PostStateMachineEvent(_background, "show");
		}

		private void HideFreeSpinBack()
		{
			SceneObjectExtensions.PostStateMachineEvent(_banner, "st_0");
			SceneObjectExtensions.PostStateMachineEvent(_background, "disappearance");
		}

		private AbstractIntervalAction CreateThirdFrameAction()
		{
			// The frame is looked up when the config is built, and the event is posted only when
			// the anticipation plan runs the action.
			int index = 2;
			SceneObject reelEffect = GameEnvironment.RootScene.FindById<SceneObject>($"ReelFrame{index}");
			return new FuncIntervalAction(delegate
			{
				SceneObjectExtensions.PostStateMachineEvent(reelEffect, "animation_frame");
			});
		}

		/// <summary>
		/// Type 0 posts "default_frame" and type 1 posts "lighted_frame"; any other value does
		/// nothing. Ending the lighted state's enter action at once puts the frame straight into
		/// its final lit look. Nothing happens after the stop token is cancelled.
		/// </summary>
		private void EnableReelsEffects(int type)
		{
			if (!base.StopToken.IsCancellationRequested)
			{
				for (int index = 0; index < GameEnvironment.ReelConfig.ReelCount; index++)
				{
					SceneObject sceneObject = GameEnvironment.RootScene.FindById<SceneObject>($"ReelFrame{index}");
					switch (type)
					{
					case 0:
						sceneObject.PostStateMachineEvent("default_frame");
						break;
					case 1:
						sceneObject.PostStateMachineEvent("lighted_frame");
						sceneObject.StateMachine.FindStateById("lighted_frame")?.EnterAction.End();
						break;
					}
				}
			}
		}

		private AbstractIntervalAction ReelsEffectsAnimation()
		{
			List<AbstractIntervalAction> list = new List<AbstractIntervalAction>();
			SceneObject rootScene = GameEnvironment.RootScene;
			int reelCount = GameEnvironment.ReelConfig.ReelCount;
			for (int i = 0; i < reelCount; i++)
			{
				SceneObject reelEffect = rootScene.FindById<SceneObject>($"ReelFrame{i}");
				list.Add(new FuncIntervalAction(delegate
				{
					SceneObjectExtensions.PostStateMachineEvent(reelEffect, "animation_frame");
				}));
				// Puts a 100 gap between frames but none after the last. Example: with 5 reels the
				// sequence is 5 frame events and 4 gaps.
				if (i < reelCount - 1)
				{
					list.Add(new EmptyIntervalAction(100));
				}
			}
			return new SequenceInterval(list);
		}

		protected override void OnDispose()
		{
			// Releases the content managers obtained for this game in OnInitialize.
			_cmp.Dispose();
			base.OnDispose();
		}
	}
}
