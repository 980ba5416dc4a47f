/*
 * A marshaller with AssignThread that exposes a thread id, a SynchronizationContext and a
 * TaskScheduler.
 */
namespace Evtero
{
    using System.Threading;
    using System.Threading.Tasks;

    public interface IThreadEnvironment : IMarshaller
    {
        void AssignThread();

        int ManagedThreadId { get; }
        SynchronizationContext SynchronizationContext { get; }
        TaskScheduler TaskScheduler { get; }
    }
}
