/*
 * Pairs a TaskScheduler with TaskCreationOptions; a default instance has a null scheduler and
 * options of None.
 */
namespace Evtero
{
    using System.Threading.Tasks;

    public struct TaskFactoryAwaiterDescription
    {
        public TaskScheduler TaskScheduler;
        public TaskCreationOptions Options;
    }
}
