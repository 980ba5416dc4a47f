/*
 * Lets code await a target to continue there. The To overloads select the game's thread
 * environment, a given thread environment, a task scheduler with creation options, or an action
 * pass. ToNextFrame selects the action pass Game runs after rendering each frame. The GetAwaiter
 * extensions wrap each target in its matching awaiter type.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Evtero
{
	public static class SwitchContext
	{
		#region Convertation
		public static IThreadEnvironment To(Game game)
		{
			return game.Platform.GameThreadEnvironment;
		}

		public static ActionPass ToNextFrame(Game game)
		{
			return game.NextFrameActionPass;
		}

		public static IThreadEnvironment To(IThreadEnvironment environment)
		{
			return environment;
		}

		public static TaskFactoryAwaiterDescription To(TaskScheduler scheduler, TaskCreationOptions options = TaskCreationOptions.DenyChildAttach)
		{
			return new TaskFactoryAwaiterDescription() { TaskScheduler = scheduler, Options = options };
		}

		public static ActionPass To(ActionPass pass)
		{
			return pass;
		}
		#endregion

		public static EnvironmentAwaiter GetAwaiter(this IThreadEnvironment environment)
		{
			return new EnvironmentAwaiter(environment);
		}

		public static TaskFactoryAwaiter GetAwaiter(this TaskFactoryAwaiterDescription description)
		{
			return new TaskFactoryAwaiter(description);
		}

		public static ActionPassAwaiter GetAwaiter(this ActionPass pass)
		{
			return new ActionPassAwaiter(pass);
		}
	}
}
