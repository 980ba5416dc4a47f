/*
 * Base for render effects: each subclass turns its settings into a define mask in Begin.
 * GetProgram keeps the last program fetched, so repeated Begin calls with an unchanged mask skip
 * the program manager lookup.
 */
namespace Evtero.Graphics
{
	public abstract class Effect
	{
		private AbstractProgram _program;

		public readonly int ImplementedInterfacesMask;

		public readonly int InstanceIntType;

		public readonly IGraphicsDevice Device;

		public readonly RenderSupport RenderSupport;

		public abstract void Begin(CommonDefines defines);

		public abstract void End();

		public abstract bool Equals(Effect other);

		protected Effect(RenderSupport renderSupport, int intType, int implementedInterfacesMask)
		{
			this.RenderSupport = renderSupport;
			this.Device = renderSupport.GraphicsDevice;
			this.ImplementedInterfacesMask = implementedInterfacesMask;
			this.InstanceIntType = intType;
		}

		protected T GetProgram<T>(ulong defines) where T : class
		{
			if (_program == null || _program.Defines != defines)
			{
				_program = this.RenderSupport.ProgramManager.GetResource<T>(defines);
			}
			return _program as T;
		}

		/// <summary>
		/// Shortcut for Begin with no common defines.
		/// </summary>
		public void Begin()
		{
			Begin(CommonDefines.None);
		}
	}
}
