/*
 * Base for slot controllers. It holds the state a machine component shares, as public fields
 * filled in from outside. It offers empty lifecycle hooks and a no-op resource load to override,
 * and it creates a disabled logger once in the static constructor.
 */
using XLog;

namespace SOLMETOR.Areas.Machine
{
	using SF.Common.Controllers.Infra;
	using SF.Common.UI;
	using BRITEVEX.Machines.Controllers.PreloaderStrategy;
	using BRITEVEX.Machines.Networking.Model;
	using Components.Infra;
	using Controllers.Slot;
	using ReelsEngine.BaseGame.StateMachine;
	using BRITEVEX.Machines.Resources;
	using Info;
	using BRITEVEX.Shared;


	public abstract class SlotComponentBase : ControllerBase, IResourceLoader
	{
		static SlotComponentBase()
		{
			Log = LogManager.Default.GetLogger("SlotComponentBase", new LogConfig(new RenvatraLogFormatter()) { IsEnabled = false });
		}

		/// <summary>
		/// This field is internal because SlotParams is an internal type.
		/// </summary>
		internal SlotParams Params;

		public GameEnvironment GameEnvironment;

		public IResourceManager ResourceManager;
		public StartGameResponseEx StartGameResponse;
		public int GameId;
		public long ContestId;

		public IViewContext GameViewContext;
		public IViewContext GlobalViewContext;

		public SlotScenes Scenes;

		/// <summary>
		/// Reads through GameEnvironment, so that field must be set before this property is
		/// accessed.
		/// </summary>
		public GameStateMachine<SpinResponseEx> StateMachine
		{
			get { return GameEnvironment.GameStateMachine; }
		}

		protected override void OnInitialize()
		{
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


		public virtual void Load(IResourceBuilder resourceBuilder)
		{
		}
	}
}
