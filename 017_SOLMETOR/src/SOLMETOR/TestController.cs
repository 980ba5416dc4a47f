/*
 * Hosts a single child controller directly on the game's navigator root. The generic class
 * initializes the child and registers it as a sub-controller. On start it hides the splash and
 * hands the child the root as its canvas, and stop and dispose are passed on to the child. The
 * non-generic class fixes the child type to StubController.
 */
using SOLMETOR;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Arena;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;

namespace SOLMETOR
{
	public class TestController : TestController<StubController>
	{
		public static bool UseMe = false;

		public TestController(TelraniaSlotsGame telraniaSlotsGame, StubController controller) : base(telraniaSlotsGame, controller)
		{
		}
	}

	public class TestController<T> : ControllerBase where T : ControllerBase
	{
		private readonly TelraniaSlotsGame _telraniaSlotsGame;
		private readonly T _controller;

		public TestController(TelraniaSlotsGame telraniaSlotsGame, T controller)
		{
			_telraniaSlotsGame = telraniaSlotsGame;
			_controller = controller;
		}

		protected override void OnInitialize()
		{
			_controller.Initialize();

			AddController(_controller);
		}

		protected override void OnStart()
		{
			_telraniaSlotsGame.HideSplash();

			_controller.SetCanvas(_telraniaSlotsGame.Navigator.Root);
		}

		protected override void OnStop()
		{
			_controller.Stop();
		}

		protected override void OnDispose()
		{
			_controller.Dispose();
		}
	}
}
