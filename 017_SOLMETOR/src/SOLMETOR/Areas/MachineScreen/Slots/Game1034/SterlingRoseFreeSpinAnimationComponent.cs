/*
 * Extends the free-spin presentation with a banner showing a running count of bonus icons and the
 * wins of lines made only of bonus icons, plus retrigger and final-win popups. _rosesCount doubles
 * as a mode flag: -1 means no counting and the banner shows only an amount, while zero or more
 * enables counting in CreateFreeSpinAnimation. The begin and recovery hooks set the starting
 * values, each spin's animation adds to them, and OnSpinsComplete clears them, darkens the
 * background and stops the bonus loop sound.
 */
using System;
using System.Linq;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseFreeSpinAnimationComponent : FreeSpinAnimationComponent
	{
		private int _rosesCount;
		private double _rosesWin;
		private ResourceHierarchyHolder _contentManager;
		private readonly IGameContentProvider _gameContentProvider;
		private readonly ScreenSettings _screenSettings;

		public SterlingRoseFreeSpinAnimationComponent(MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory, IGameContentProvider gameContentProvider, ScreenSettings screenSettings) : base(machineTable, eventAggregator, uiFactory, commandFactory)
		{
			_gameContentProvider = gameContentProvider;
			_screenSettings = screenSettings;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			_contentManager = _gameContentProvider.GameContentManagers(GameId);

			_rosesCount = -1;
		}

		protected override void OnBeginFreeSpins()
		{
			base.OnBeginFreeSpins();


			var response = GameEnvironment.GameStateMachine.FreeSpinRecovery.CurrentResponse;

			// Values reset only when FreeSpins.Count equals TotalFreeSpins; otherwise the values
			// already held are shown again.
			if (response.FreeSpins.Count == response.TotalFreeSpins)
			{
				_rosesCount = 0;
				_rosesWin = 0;
			}

			SetBannerValue(_rosesWin, _rosesCount);
			GameEnvironment.RootScene.FindById("RosesBg").PostStateMachineEvent("light");
		}

		protected override void OnFreeSpinRecoveryEntered()
		{
			base.OnFreeSpinRecoveryEntered();

			var response = GameEnvironment.GameStateMachine.FreeSpinRecovery.CurrentResponse;

			if (response.FreeSpins.Count == response.TotalFreeSpins)
			{
				_rosesCount = 0;
				_rosesWin = 0;
			}
			else
			{
				// When resuming part-way, counting is switched off (-1) and the banner starts from
				// InitialFsWinAmount with no icon count.
				_rosesCount = -1;
				_rosesWin = response.InitialFsWinAmount;
			}

			SetBannerValue(_rosesWin, _rosesCount);
			GameEnvironment.RootScene.FindById("RosesBg").PostStateMachineEvent("light");

			var sound = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BonusLoop");
			sound.Loop = true;
			sound.Play();
		}

		protected override void OnSpinsComplete(SpinResponseEx current, SpinResponseEx previous)
		{
			base.OnSpinsComplete(current,previous);

			_rosesCount = -1;
			_rosesWin = -1;
			SetBannerValue(-1);
			GameEnvironment.RootScene.FindById("RosesBg").PostStateMachineEvent("dark");
			GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BonusLoop").Stop();
		}

		/// <summary>
		/// Chooses the banner state from the arguments. A negative value posts st_0 and writes no
		/// text. Otherwise it posts fs2_show and writes both texts when roseCount is zero or more,
		/// or posts fs_show and writes only the amount, shortened with ToShortenedString(6).
		/// </summary>
		private void SetBannerValue(double value, int roseCount = -1)
		{
			var banner = GameEnvironment.RootScene.FindById("Banner");
			if (value >= 0)
			{
				if (roseCount >= 0)
				{
					banner.PostStateMachineEvent("fs2_show");
				}
				else
				{
					banner.PostStateMachineEvent("fs_show");
				}
				
				banner.FindById<TextRendererSceneObject>("FsText").EditedLine.Text = value.ToShortenedString(6);

				if (roseCount >= 0)
				{
					banner.FindById<TextRendererSceneObject>("FsCountText").EditedLine.Text = roseCount.ToString();
				}
			}
			else
			{
				banner.PostStateMachineEvent("st_0");
			}
		}
		
		private bool IsBonusIcon(int icon)
		{
			return Params.BonusIcons.Contains(icon);
		}

		/// <summary>
		/// Plays the retrigger sequence with the bottom panel locked out: unlock and disable the
		/// panel, play the scatter lines, show the popup and wait for it, and announce the
		/// retrigger. It then shows the added spins (current minus previous total, e.g. 25 − 15 =
		/// 10), with a pause before and after, and finally re-enables the panel.
		/// </summary>
		protected override AbstractIntervalAction CreateScatterAnimation(BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
		{
			var linesAnimation = apb.BuildScatterLineAnimation(current.WinLines, current.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, GameEnvironment.GameConfig.AnticipationConfig, GetRegularSoundModel());

			var popup = new FuncIntervalAction(async () =>
			{
				// The popup scene is disposed as soon as ShowPopup completes.
				using (var scene = CreateRetrigerPopupSceneObject(current, previous))
				{
					await ShowPopup(scene);
				}
			}, true);


			var timeline = new System.Collections.Generic.List<AbstractIntervalAction>();
			timeline.Add(popup);
			timeline.Add(new LazyAction( () => InfoPanel.FreeGamesRetriggered(EventAggregator)));
			timeline.Add(ActionPlans.Delay(2000));
			timeline.Add(InfoPanel.MoreFreeGames(EventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins));
			timeline.Add(ActionPlans.Delay(2000));

			return new SequenceInterval(
				new FuncIntervalAction(() =>
				{
					EventAggregator.ForceUnlockBottomPanel.Post();
					EventAggregator.DisableBottomPanel.Post();
				}, true),
				linesAnimation,
				new SequenceInterval(timeline),
				new FuncIntervalAction(() =>
				{
					EventAggregator.EnableBottomPanel.Post();
				}, true));
		}

		private SceneObject CreateRetrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
		{
			// The aspect string replaces the @ in the asset name, so each screen ratio loads its
			// own layout.
			var popup = _contentManager.Map["common/popups"].Load<SceneObject>("sceneFreeSpinStartPopup@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			popup.Initialize();
			popup.FindById<TextRendererSceneObject>("PayText").EditedLine.Text = current.InitialFsWinAmount.ToShortenedString(6);
			return popup;
		}

		protected override AbstractIntervalAction CreateFreeSpinAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
		{
			var animation = base.CreateFreeSpinAnimation(apb, response);

			// Skipped on the first spin of the feature and whenever counting is off, so the totals
			// only grow on later spins.
			if (!response.FreeSpins.IsBegin && _rosesCount >= 0)
			{
				var virtBoardAction = new FuncIntervalAction(() =>
				{
					foreach (var line in response.WinLines)
					{
						// Icon index p maps to reel p % Reels and row p / Reels; with 5 reels, p =
						// 7 is reel 2, row 1. A line's win is added only if every icon on it is a
						// bonus icon.
						if (line.IconsIndexes.Select(p => response.ViewReels[p % Params.Reels][p / Params.Reels]).ToList().All(icon => Params.BonusIcons.Contains(icon)))
						{
							_rosesWin = _rosesWin + line.WinAmount;
						}
					}

					// Every bonus icon visible on this board is added, so the count accumulates
					// across spins instead of reflecting only the current board.
					foreach (var line in response.ViewReels)
					{
						foreach (var win in line)
						{
							if (Params.BonusIcons.Contains(win))
							{
								++_rosesCount;
							}
						}
					}

					SetBannerValue(_rosesWin, _rosesCount);
				}, true);

				animation = new SequenceInterval(virtBoardAction, animation);
			}

			return animation;
		}

		protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
		{
			// No scene is built when FreeSpinsAmount is zero.
			if (current.FreeSpinsAmount == 0)
				return null;

			var popup = _contentManager.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

			popup.Initialize();
			popup.FindById<TextRendererSceneObject>("WinText").EditedLine.Text = current.FreeSpinsAmount.ToShortenedString(6);
			return popup;
		}

		protected override void OnDispose()
		{
			// Releases the content managers obtained in OnInitialize before the base teardown.
			_contentManager.Dispose();
			base.OnDispose();
		}
	}
}
