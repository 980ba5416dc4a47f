/*
 * Runs the game 1004 bonus round. Initialization loads the bonus scene and the intro and win
 * popups for the current screen ratio, and subscribes to the bonus spin and stop buttons. Start
 * calls the bonus API, shows the intro until it closes, enables the bonus panel and plays the
 * opening animation. Each spin click asks Choose for a result, which the UI animates after a
 * minimum delay and after either the maximum delay or a stop click. When the UI raises Finish, the
 * win popup shows, the balance gets the total win and the controller completes with it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Resources;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.UI;
using BRITEVEX.Shared.Utils;
using Evtero.AudioPlayers;

namespace SOLMETOR.Slots.Game1004
{
	public class BonusGame1004Controller : BonusGameControllerBase
	{
		private readonly IGameContentProvider _gameContentProvider;
		private readonly ScreenSettings _screenSettings;
		private readonly BonusGameExecutableApi _api;
		private readonly MachinesEventAggregator _eventAggregator;
		private readonly GameSession _gameSession;
		/// <summary>
		/// Shared by all instances and used only to pick filler values in GenerateResponse.
		/// </summary>
		private static readonly Random Rand = new Random();
		/// <summary>
		/// Delays passed to GameTimer.Wait: a spin reports its response no sooner than SpinMinDelay
		/// and animates no later than SpinMaxDelay unless a stop click cancels that wait.
		/// </summary>
		private const int SpinMaxDelay = 1000;
		private const int SpinMinDelay = 300;

		private Bonus1004IntroPopup _introPopup;
		private long _bonusUniqueId;
		private Bonus1004WinPopup _winPopup;
		private Bonus1004UI _bonus1004UI;
		/// <summary>
		/// A new source is created on every spin click, and ProcessSpinStopClicked cancels the
		/// current one.
		/// </summary>
		private CancellationTokenSource _spinCancellation;
		private Task _waitTimerTask;
		/// <summary>
		/// Holds the latest Choose result, which ProcessFinish uses for the win popup, the balance
		/// and the completion value.
		/// </summary>
		private CommonResponse _response;
		private IDisposable _bonusSpinSubscription;
		private IDisposable _bonusStopSubscription;
		private ResourceHierarchyHolder _cm;


		public BonusGame1004Controller(CommandFactory commandFactory, IGameContentProvider gameContentProvider,
			ScreenSettings screenSettings, BonusGameExecutableApi api, MachinesEventAggregator eventAggregator,
			GameSession gameSession, RootEventAggregator rootEventAggregator)
			: base(commandFactory, rootEventAggregator)
		{
			_gameContentProvider = gameContentProvider;
			_screenSettings = screenSettings;
			_api = api;
			_eventAggregator = eventAggregator;
			_gameSession = gameSession;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_cm = _gameContentProvider.GameContentManagers(GameId);

			// The '@' in the asset name is replaced by the screen ratio's aspect string, so each
			// ratio loads its own scene.
			var sceneObject = _cm["bonus"].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			sceneObject.Initialize();

			_bonus1004UI = new Bonus1004UI(sceneObject);
			var popupScene = _cm["common/popups"].Load<SceneObject>("sceneIntro@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			popupScene.Initialize();

			_introPopup = new Bonus1004IntroPopup(popupScene);
			var winPopup = _cm["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			winPopup.Initialize();

			_winPopup = new Bonus1004WinPopup(winPopup);

			// The handles are kept so OnDispose can end both subscriptions.
			_bonusSpinSubscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, async (h, d) => await h.ProcessSpinStartClicked());
			_bonusStopSubscription = _eventAggregator.BonusStopClicked.WeakSubscribe(this, (h, d) => h.ProcessSpinStopClicked());
		}

		protected override async void OnStart()
		{
			base.OnStart();

			var response = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
			// If HandleException reports a failed response, start returns here before any UI is
			// added.
			if (await HandleException(response))
				return;

			_bonusUniqueId = response.bonusUniqueId;
			_bonus1004UI.Stopped += ProcessStopped;
			_bonus1004UI.Finish += ProcessFinish;


			Canvas.AddChild(_bonus1004UI.SceneObject);
			Canvas.AddChild(_introPopup);
			try
			{
				// Waits for the intro popup's Close event, whose handler plays the click sound and
				// unhooks itself. Cancelling StopToken ends start early, and the finally block
				// removes the popup in either case.
				await TaskUtils.FromEvent<OperationResult<Unit>>(
					onStart => _introPopup.Close += onStart,
					onSuccess =>
					{
						Sounds.FindById<StreamingSceneObject>("spin_click").StreamingPlayer.Play();
						_introPopup.Close -= onSuccess;
					},
					StopToken);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			finally
			{
				Canvas.RemoveChild(_introPopup);
			}

			_eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
			// With isInitial true, the rotation count is the sum of all icon values.
			CallAnimation(response, true);
		}

		private async Task ProcessSpinStartClicked()
		{
			_bonus1004UI.SpinPressed();
			_spinCancellation = new CancellationTokenSource();
			var cancellationToken = _spinCancellation.Token;
			// Both timers start before the API call, so they run alongside the request and only
			// the maximum wait can be cancelled.
			_waitTimerTask = GameTimer.Wait(SpinMaxDelay, Canvas.FramePulse, cancellationToken);
			var delayTask = GameTimer.Wait(SpinMinDelay, Canvas.FramePulse);
			_response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);
			// On failure the panel is told that no response arrived, and no animation runs.
			if (await HandleException(_response))
			{
				_eventAggregator.BonusResponseRecieved.OnNext(false);
				return;
			}

			await delayTask;
			_eventAggregator.BonusResponseRecieved.OnNext(true);
			try
			{
				// A stop click cancels this wait, and the exception is swallowed so the animation
				// starts at once.
				await _waitTimerTask;
			}
			catch (TaskCanceledException)
			{
			}
			CallAnimation(_response, false);
		}

		private void ProcessSpinStopClicked()
		{
			// Only has an effect after ProcessSpinStartClicked has created _spinCancellation.
			_spinCancellation.Cancel();
		}

		private void CallAnimation(CommonResponse response, bool isInitial)
		{
			_bonus1004UI.StopResponseRecieved(GenerateResponse(response), GetRotationCount(response, isInitial), isInitial);
		}

		/// <summary>
		/// Example: icons {2, 3, 1} give 6 on the initial call and 1 afterwards, and null icons
		/// give 0.
		/// </summary>
		private int GetRotationCount(CommonResponse response, bool isInitial)
		{
			if (response.icons == null) return 0;

			if (isInitial)
				return response.icons.Sum();

			return response.icons.LastOrDefault();
		}

		private async void ProcessFinish()
		{
			// The panel events go out in this order, so the bottom panel ends disabled while the
			// win popup is shown.
			_eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
			_eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
			_eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);

			await _bonus1004UI.BlinkAnimation();
			_winPopup.SetData(_response);
			Canvas.AddChild(_winPopup);
			try
			{
				// Keeps the win popup up for 3000 on the frame-pulse timer. Cancellation returns
				// without calling Complete.
				await GameTimer.Wait(3000, Canvas.FramePulse, StopToken);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			finally
			{
				Canvas.RemoveChild(_winPopup);
				// The balance is credited only when no stop was requested, so a stopped controller
				// neither credits nor completes.
				if (!StopToken.IsCancellationRequested)
					_gameSession.Balance += _response.totalWin;
			}

			Complete(_response.totalWin);
		}

		private void ProcessStopped()
		{
			_eventAggregator.BonusSpinComplete.OnNext(true);
		}

		private int[] GenerateResponse(CommonResponse response)
		{
			// Indexes 1 to 3 get random values from 0 to 3, and index 0 gets the last response
			// icon or 0. Example: icons {2, 5} give result[0] = 5.
			var result = new int[4];
			for (var i = 0; i < 4; i++)
			{
				result[i] = Rand.Next()  % 4;
			}
			result[0] = response.icons != null && response.icons.Length > 0 ? response.icons.Last() : 0;
			return result;
		}

		protected override void OnStop()
		{
			// The UI events are unhooked before its scene leaves the canvas.
			_bonus1004UI.Stopped -= ProcessStopped;
			_bonus1004UI.Finish -= ProcessFinish;
			Canvas.RemoveChild(_bonus1004UI.SceneObject);
			base.OnStop();
		}

		protected override void OnDispose()
		{
			_bonus1004UI.SceneObject.Dispose();
			_introPopup.Dispose();
			_winPopup.Dispose();
			_bonusSpinSubscription.Dispose();
			_bonusStopSubscription.Dispose();
			// The content managers are disposed after the scenes and popups loaded through them.
			_cm.Dispose();
			base.OnDispose();
		}
	}
}
