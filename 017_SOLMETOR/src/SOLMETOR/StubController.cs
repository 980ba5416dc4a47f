/*
 * A controller that creates a SendCollectGifts popup on initialization and adds it to its canvas
 * on start. Stopping and disposing do nothing.
 */
using SOLMETOR;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using BRITEVEX.Arena;
using BRITEVEX.Shared;
using UI.Common;

namespace SOLMETOR
{
	public class StubController : ControllerBase
	{
		private readonly UIFactory _uiFactory;

		public StubController(UIFactory uiFactory)
		{
			_uiFactory = uiFactory;
		}

		private SendCollectGifts _popup;

		protected override void OnInitialize()
		{
			_popup = _uiFactory.CreateAndInitialize<SendCollectGifts>();
		}

		protected override void OnStart()
		{
			Canvas.AddChild(_popup);
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
		}
	}
}
