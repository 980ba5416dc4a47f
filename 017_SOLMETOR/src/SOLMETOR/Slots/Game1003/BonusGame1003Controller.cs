/*
 * Runs a pick-style bonus round against the server. OnInitialize loads the bonus scene and a popup
 * for the current screen ratio, and OnStart starts the bonus on the server, wires the UI events
 * and reveals any choices already made. Each pick goes through ProcessSelection, which chains onto
 * a shared queue task so picks reach the server one at a time. When the UI reports the end,
 * ProcessFinish waits for any pending call, shows the prize popup for five seconds, switches the
 * current spin response to free spins and completes with the free spin count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Controllers.Events;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Resources;
using SF.Common.Screen;
using Core.Utils;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;

namespace SOLMETOR.Slots.Game1003
{
	public class BonusGame1003Controller : BonusGameControllerBase
	{
		private readonly BonusGameExecutableApi _api;
		private readonly IGameContentProvider _gameContentProvider;
		private readonly ScreenSettings _screenSettings;

		private Bonus1003UI _bonus1003UI;
		private SceneObject _popup;

		private CommonResponse _response;
		private long _bonusUniqueId;

		private ResourceHierarchyHolder _cm;
		private Task<CommonResponse> _choose;
		/// <summary>
		/// Set when HandleException reports a handled error, so that ProcessFinish skips the popup
		/// and the free spins.
		/// </summary>
		private bool _errorOccured;
		/// <summary>
		/// Completed once a pick's response has been revealed, so the next pick waits until the
		/// previous reveal is done.
		/// </summary>
		private TaskCompletionSource<bool> _completeTask;

		/// <summary>
		/// Maps the id passed to ProcessFinish to a popup state event, so an id outside 0 to 6
		/// makes the lookup throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<int, string> _winPopupStates = new Dictionary<int, string> { { 0, "show_twenty" }, { 1, "show_fifteen" }, { 2, "show_eleven" }, { 3, "show_ten" }, { 4, "show_seven" }, { 5, "show_five" }, { 6, "show_wild_star" } };

		public SpinResponseEx CurrentResponse { get; set; }

		public BonusGame1003Controller(CommandFactory commandFactory, RootEventAggregator rootEventAggregator, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, BonusGameExecutableApi api) : base(commandFactory, rootEventAggregator)
		{
			_gameContentProvider = gameContentProvider;
			_screenSettings = screenSettings;
			_api = api;
		}

		protected override async Task<bool> HandleException(CommonResponse response)
		{
			var result = await base.HandleException(response);
			if (result)
				_errorOccured = true;
			return result;
		}

		/// <summary>
		/// Tail of the pick queue. It starts completed, so the first pick proceeds at once.
		/// </summary>
		private Task _queueTask = TaskUtils.CompletedTask;

		private async void ProcessSelection(int userSelection, Button btn)
		{
			// Each call captures the current tail and replaces it with a task that ends only after
			// that tail and this pick's localTaskSource both finish, so two quick taps are handled
			// in tap order.
			var qTask = _queueTask;
			var localTaskSource = new TaskCompletionSource<bool>();
			_queueTask = Exec.AsyncBlock(() => qTask).With(async pt =>
			{
				await pt();
				await localTaskSource.Task;
			}).Build();

			await qTask;

			// A later pick waits for the previous server call and for its reveal before it sends a
			// new choice.
			if (_choose != null)
			{
				// Waiting for response from server
				await _choose;

				await _completeTask.Task;
			}

			// Picks that arrive after the round has ended are dropped.
			if (_bonus1003UI.IsComplete)
				return;

			_completeTask = new TaskCompletionSource<bool>();

			_choose = _api.Choose(GameId, _bonusUniqueId, IsRestored, userSelection, null, ViewContext, StopToken);
			_response = await _choose;
			if (await HandleException(_response))
				return;
			_bonus1003UI.Answer = _response.icons;

			// When the state is OPEN, icons line up with userChoices, so the icon sits at the
			// position of this selection in that list. For example, choices [4, 1, 7] and
			// selection 7 give index 2. Otherwise the selection itself is used as the icon index.
			var index = _response.bonusState == "OPEN" ? _response.userChoices.ToList().IndexOf(userSelection) : userSelection;
			_bonus1003UI.OnSelectResponse(_response.icons[index], btn);

			_completeTask.TrySetResult(true);
			localTaskSource.TrySetResult(true);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_cm = _gameContentProvider.GameContentManagers(GameId);
			var obj = _cm.Map["bonus"].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			obj.Initialize();
			_bonus1003UI = new Bonus1003UI(obj);
			_popup = _cm.Map["common/popups"].Load<SceneObject>("scenePopup@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			_popup.Initialize();
		}

		protected override async void OnStart()
		{
			base.OnStart();

			_response = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
			if (await HandleException(_response))
				return;

			_bonusUniqueId = _response.bonusUniqueId;
			_bonus1003UI.OnSelect += ProcessSelection;
			_bonus1003UI.OnFinish += ProcessFinish;
			Canvas.AddChild(_bonus1003UI.SceneObject);

			// On a restored bonus, earlier choices are revealed again, with icons taken in the
			// same order as userChoices. Choices with no matching button are skipped.
			var countResponse = _response.userChoices?.Length ?? 0;
			for (var i = 0; i < countResponse; i++)
			{
				var btn = _bonus1003UI.GetButtonByUserChoise(_response.userChoices[i]);
				if (btn != null)
					_bonus1003UI.OnSelectResponse(_response.icons[i], btn);
			}
		}

		protected override void OnStop()
		{
			_bonus1003UI.OnSelect -= ProcessSelection;
			_bonus1003UI.OnFinish -= ProcessFinish;
			Canvas.RemoveChild(_bonus1003UI.SceneObject, ComponentRemoveMode.Dispose);
			base.OnStop();
		}

		protected override void OnDispose()
		{
			_bonus1003UI.SceneObject.Dispose();
			_popup.Dispose();
			_cm.Dispose();
			base.OnDispose();
		}

		private async void ProcessFinish(int id, int wilds)
		{
			// Awaiting the pending choice makes sure _response holds the final server state before
			// the prizes are read.
			if (_choose != null)
				// Waiting for response from server
				await _choose;

			if (_errorOccured)
				return;

			_bonus1003UI.SceneObject.Hidden = true;

				Canvas.AddChild(_popup);
				_popup.FindById<SceneObject>("Mode").PostStateMachineEvent("wild_pick_screen");
				// Single throws unless the prize list has exactly one entry of this type, and the
				// same holds for SIMPLE_FREE_SPINS.
				_popup.FindById<TextRendererSceneObject>("Multiplier").Text = ((int)_response.bonusPrizes.Single(x => x.type == "FREE_SPINS_MULTIPLIER").value).ToString(CultureInfo.InvariantCulture) + 'x';
				var freeSpins = (int)_response.bonusPrizes.Single(x => x.type == "SIMPLE_FREE_SPINS").value;
				_popup.FindById<TextRendererSceneObject>("FreeSpins").Text = freeSpins.ToString(CultureInfo.InvariantCulture);
				// With no wilds, only Item1 shows the star. Otherwise Item0 shows the star and
				// Item2 switches its text to the free spins display.
				if (wilds == 0)
				{
					var star = _popup.FindById<SceneObject>("Item1");
					star.StateMachine.SendEvent(new ParamEvent<string>("show_star"));

					star.StateMachine.SendEvent(new ParamEvent<string>(_winPopupStates[id]));
				}
				else
				{
					var star = _popup.FindById<SceneObject>("Item0");
					star.StateMachine.SendEvent(new ParamEvent<string>("show_star"));
					star.StateMachine.SendEvent(new ParamEvent<string>(_winPopupStates[id]));

					var text = _popup.FindById<SceneObject>("Item2");
					text.StateMachine.SendEvent(new ParamEvent<string>("hide_text"));
					text.StateMachine.SendEvent(new ParamEvent<string>("free_spins_show"));
					text.StateMachine.SendEvent(new ParamEvent<string>(_winPopupStates.Last().Value));
				}

				try
				{
					// Cancellation through StopToken is swallowed, so the popup removal and
					// Complete still run.
					await GameTimer.Wait(5000, Canvas.FramePulse, StopToken);
				}
				catch (OperationCanceledException)
				{
				}

				Canvas.RemoveChild(_popup, ComponentRemoveMode.Dispose);

				// Rewrites the shared spin response so the caller goes on into free spins instead
				// of the bonus.
				CurrentResponse.FreeSpins.Count = freeSpins;
				CurrentResponse.IsBonus = false;
				CurrentResponse.FreeSpins.IsBegin = true;
				DispatchBubblingEvent(new OnFreeSpinEvent(freeSpins));

			Complete(freeSpins);
		}
	}
}
