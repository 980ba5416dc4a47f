/*
 * Opens the rewards widget popup and keeps the view blocked until it finishes. Execute locks a
 * view context, either the one passed in or the controller's, and shows a loading overlay for the
 * whole call. It registers a cancellable with the navigation stack so the popup can be closed from
 * there, and unregisters it in a finally block even when showing fails. The popup call runs under
 * a retry-on-no-internet strategy that is tied to the controller's stop token.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using XLog;

namespace BRITEVEX.Shared.TotalRewardsSocial
{
	public class OpenOneRewardWidgetCommand
	{
		private readonly Game _game;
		private readonly TrsService _trsService;
		private readonly ExecutionStrategies _executionStrategies;
		private readonly InvisibleOverlayFactory _loadingOverlayFactory;
		private readonly NavigationStack _navigationStack;
		private readonly RenvatraAnalytics _analytics;

		private readonly LoyaltyService _loyaltyService;

		private readonly GameSession _gameSession;

		private static Logger Log = LogManager.Default.GetLogger("OpenOneRewardWidgetCommand");

		public OpenOneRewardWidgetCommand(Game game, TrsService trsService, ExecutionStrategies executionStrategies,
			InvisibleOverlayFactory loadingOverlayFactory, NavigationStack navigationStack, RenvatraAnalytics analytics, LoyaltyService loyaltyService, GameSession gameSession)
		{
			_game = game;
			_trsService = trsService;
			_executionStrategies = executionStrategies;
			_loadingOverlayFactory = loadingOverlayFactory;
			_navigationStack = navigationStack;
			_analytics = analytics;
			_loyaltyService = loyaltyService;
			_gameSession = gameSession;
		}

		/// <summary>
		/// The order is lock, overlay, navigation registration, analytics, then the popup; the
		/// using blocks undo the first two in reverse. The load-success event is logged before
		/// ShowPopup is awaited, so it is recorded even if the popup later fails or is cancelled.
		/// popupParameter defaults to an empty string and is passed through to ShowPopup unchanged.
		/// </summary>
		public async Task Execute(ControllerBase controller, IViewContext viewContext = null, string popupParameter = "")
		{
			using (IViewContext ctx = await (viewContext ?? controller.ViewContext).Lock())
			{
				IViewContext lockedContext = ctx;


				using (_loadingOverlayFactory.Show(lockedContext))
				{
					var cancelable = new ActionCancellable(() => _trsService.ClosePopup());
					_navigationStack.Register(cancelable);
					_analytics.TrackUI("TRS Widget");
					try
					{
						_analytics.LogEvent(() => new TrsWidgetLoadSuccessEvent());

                        await Exec.AsyncBlock(() => _trsService.ShowPopup(lockedContext, popupParameter))
							.With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext, controller.StopToken))
							.Build();
					}
					finally
					{
						_navigationStack.Unregister(cancelable);
					}
				}
			}
		}

		/// <summary>
		/// Wraps a single action, and Accept simply calls Cancel, so both paths run the same
		/// callback.
		/// </summary>
		public class Cancelable : ICancallable, IAcceptable
		{
			private readonly Action _onCancel;

			public Cancelable(Action onCancel)
			{
				_onCancel = onCancel;
			}

			public void Cancel()
			{
				_onCancel();
			}

			public void Accept()
			{
				Cancel();
			}
		}
	}
}
