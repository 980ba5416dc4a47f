/*
 * Describes a thread through its id, synchronization context and task scheduler.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Core.Threading
{
	public interface IThreadEnvironment
	{
		int ManagedThreadId { get; }
		SynchronizationContext SynchronizationContext { get; }
		TaskScheduler TaskScheduler { get; }
	}
}
