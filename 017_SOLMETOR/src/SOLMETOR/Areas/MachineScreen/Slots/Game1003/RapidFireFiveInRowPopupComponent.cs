/*
 * Adds a Rapid Fire popup to the five-in-a-row notification flow. HandleEvent counts the view-reel
 * cells holding a scatter icon and stores that count before passing the spin to the base. When
 * ShowNotification gets a scatter icon, it shows the Rapid Fire popup instead of the base
 * notification, using the count from the latest HandleEvent. That popup displays the count,
 * animates the win amount up from zero, keeps the bottom panel disabled and stays on the canvas
 * until a touch hook cancels it. The content manager fetched in OnInitialize supplies the popup
 * and is disposed in OnDispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.LobbyScreen;
using SF.Common.Controllers.Infra;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using SF.Common.Controllers;
using SF.Common.Resources;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.RegistrationReminders;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1003
{
	class RapidFireFiveInRowPopupComponent : FiveInRowPopupComponent
	{
		private readonly IGameContentProvider _gameContentProvider;
		private readonly SF.Common.Screen.ScreenSettings _screenSettings;
		private readonly MachinesEventAggregator _eventAggregator;
		private readonly Navigator _navigator;
		private readonly NavigationStack _navigationStack;
		private readonly Game _game;

		/// <summary>
		/// Only written by HandleEvent, so it reflects the last spin handled.
		/// </summary>
		private int _rapidFireIconCount;
		private ResourceHierarchyHolder _cmp;

		public RapidFireFiveInRowPopupComponent(
			UIFactory uiFactory, 
			CommandFactory commandFactory, 
			RegistrationReminderService registrationReminderService, 
			IGameContentProvider gameContentProvider, 
			SF.Common.Screen.ScreenSettings screenSettings, 
			MachinesEventAggregator eventAggregator, 
			Navigator navigator,
			NavigationStack navigationStack, 
			Game game,
			TooltipNotificationController tooltipNotificationController) : 
				base(uiFactory, 
				commandFactory, 
				registrationReminderService, 
				gameContentProvider, 
				tooltipNotificationController)
		{
			_gameContentProvider = gameContentProvider;
			_screenSettings = screenSettings;
			_eventAggregator = eventAggregator;
			_navigator = navigator;
			_navigationStack = navigationStack;
			_game = game;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Must run before any popup is created, because CreatePopupSceneObject loads from this
			// manager.
			_cmp = _gameContentProvider.GameContentManagers(GameId);
		}

		protected override void OnDispose()
		{
			_cmp.Dispose();
			base.OnDispose();
		}

		private int RapidFireIconCount
		{
			get { return _rapidFireIconCount; }
		}

		public override Task HandleEvent(SpinResponseEx current, SpinResponseEx previous)
		{
			// Reset on every spin so counts from earlier spins do not add up.
			_rapidFireIconCount = 0;

			List<List<int>> viewReels = current.ViewReels;
			for (var i = 0; i < viewReels.Count; i++)
			{
				for (var j = 0; j < viewReels[i].Count; j++)
				{
					// Counts cells, not reels: view reels [[3,7,3],[1,7]] with scatter icons {7}
					// give a count of 2.
					_rapidFireIconCount += Params.ScatterIcons.IndexOf(viewReels[i][j]) != -1 ? 1 : 0;
				}
			}

			return base.HandleEvent(current, previous);
		}

		protected override async void ShowNotification(SpinResponseEx current, int iconId)
		{
			// Scatter icons skip the base notification entirely.
			if (Params.ScatterIcons.IndexOf(iconId) != -1)
			{
				await ShowRapidFirePopup(current);
				return;
			}
			base.ShowNotification(current, iconId);
		}

		private async Task ShowRapidFirePopup(SpinResponseEx current)
		{
			var popup = CreatePopupSceneObject();
			// The popup is one shared scene switched into its Rapid Fire mode by a state machine
			// event.
			popup.FindById<SceneObject>("Mode").PostStateMachineEvent("rapid_fire");
			popup.FindById<TextRendererSceneObject>("RapidFireCount").Text = RapidFireIconCount.ToString();

			var animator = new Animator(popup.FramePulse);
			var winAmount = popup.FindById<TextRendererSceneObject>("RapidFireText");
			// Over a duration of 2000, the text runs from "$0" to the spin's win amount, formatted
			// with comma separators.
			animator.LinearInterpolation(
				duration: 2000,
				startValue: 0,
				endValue: current.WinAmount,
				setValue: v => winAmount.Text = "$" + v.ToCommaSeparatedString(),
				interpolation: MathHelper.LinearInterpolation
				);

			// Disabled for as long as the popup is shown; it is re-enabled only after the popup
			// closes.
			_eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);

			var taskSource = new TaskCompletionSource<bool>();
			var touchHook = new TouchHook("FiveInRow", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
			// The Canceled event is the only thing here that completes the wait task, so the popup
			// stays until the hook is cancelled.
			touchHook.Canceled += () => taskSource.TrySetResult(false);
			touchHook.Add(true);

			await ShowPopup(popup, taskSource.Task);

			// Cleanup runs only after ShowPopup has removed the popup from the canvas.
			touchHook.Dispose();

			animator.Dispose();
			_eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
		}

		private async Task ShowPopup(SceneObject popup, Task task)
		{
			Canvas.AddChild(popup);

			// The popup stays attached until the given task completes.
			await task;
			Canvas.RemoveChild(popup);
		}

		protected virtual SceneObject CreatePopupSceneObject()
		{
			var popupSource = _cmp.Map["common/popups"];
			// "@" is replaced by the screen's aspect string to pick the popup layout for the
			// current ratio.
			var popup = popupSource.Load<SceneObject>("scenePopup@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			popup.Initialize();
			return popup;
		}
	}
}
