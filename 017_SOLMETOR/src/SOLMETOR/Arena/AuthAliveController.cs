/*
 * Routes events to whichever child controller is still running. The game controller is preferred
 * and the lobby controller is the fallback. An event is dropped when neither is set or both have
 * had their stop token cancelled. LobbyController and GameController are assigned from outside
 * after construction, and the controller's own view context is built from the injected factory
 * during initialization.
 */
using Core.Controllers.Infra.Events;
using SF.Common.Controllers.Infra;
using SF.Common.UI.ViewContext;
using BRITEVEX.Shared;

namespace SOLMETOR.Arena
{
	public class AuthAliveController : ControllerBase
	{
		private readonly ViewContext.Factory _viewContextFactory;

		public ControllerBase LobbyController { get; set; }

		public ControllerBase GameController { get; set; }

		public ControllerFactory ControllerContext { get; set; }

		public AuthAliveController(ViewContext.Factory viewContextFactory, ControllerFactory controllerContext)
			: base()
		{

			_viewContextFactory = viewContextFactory;
			ControllerContext = controllerContext;
		}

		public void DispatchEvent(IEvent e)
		{
			var aliveController = GetAliveController();

			if (aliveController != null)
			{
				aliveController.DispatchBubblingEvent(e);
			}
		}

		public ControllerBase GetAliveController()
		{
			// A controller counts as alive only while its StopToken has no cancellation requested,
			// so a stopped game controller hands events to the lobby.
			ControllerBase res = null;

			if (GameController != null)
			{
				if (!GameController.StopToken.IsCancellationRequested)
				{
					res = GameController;
				}
			}

			if (res == null && LobbyController != null)
			{
				if (!LobbyController.StopToken.IsCancellationRequested)
				{
					res = LobbyController;
				}
			}
			return res;
		}

		#region ControllerBase

		protected override void OnInitialize()
		{
			SetViewContext(_viewContextFactory(Canvas, "AuthAliveController"));
		}

		protected override void OnStart()
		{

		}

		protected override void OnStop()
		{

		}

		protected override void OnDispose()
		{

		}

		#endregion
	}
}
