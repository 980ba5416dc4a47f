using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Evtero
{
	/// <summary>
	/// Continues on the environment's thread; completes at once when already on it.
	/// </summary>
	public struct EnvironmentAwaiter : INotifyCompletion
	{
		private readonly IThreadEnvironment _environment;

		public EnvironmentAwaiter (IThreadEnvironment environment)
		{
			_environment = environment;
		}

		public bool IsCompleted {
			get { return Environment.CurrentManagedThreadId == _environment.ManagedThreadId; }
		}

		public void OnCompleted (Action continuation)
		{
			_environment.MarshalAsync (continuation);
		}

		public void GetResult ()
		{
		}
	}

	/// <summary>
	/// Continues in a task started on the described scheduler.
	/// </summary>
	public struct TaskFactoryAwaiter : INotifyCompletion
	{
		private readonly TaskFactoryAwaiterDescription _description;

		public TaskFactoryAwaiter (TaskFactoryAwaiterDescription description)
		{
			_description = description;
		}

		public bool IsCompleted {
			get { return false; }
		}

		public void OnCompleted (Action continuation)
		{
			Task.Factory.StartNew (continuation, CancellationToken.None, _description.Options, _description.TaskScheduler);
		}

		public void GetResult ()
		{
		}
	}

	/// <summary>
	/// Continues when the pass next runs, as one of its actions.
	/// </summary>
	public struct ActionPassAwaiter : INotifyCompletion
	{
		private readonly ActionPass _pass;

		public ActionPassAwaiter (ActionPass pass)
		{
			_pass = pass;
		}

		public bool IsCompleted {
			get { return false; }
		}

		public void OnCompleted (Action continuation)
		{
			_pass.Add (continuation);
		}

		public void GetResult ()
		{
		}
	}
}
