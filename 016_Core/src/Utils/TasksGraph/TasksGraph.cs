using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public class TasksGraph
    {
        public TasksGraph(IReadOnlyList<TaskNode> nodes)
        {
            Nodes = nodes;
        }

        protected IReadOnlyList<TaskNode> Nodes { get; private set; }

        public virtual Task RunAllTasks()
        {
            // Completes only when every node's task has finished; if any fault, the returned task
            // faults with their exceptions combined.
            return Task.WhenAll(Nodes.Select(n => n.Task).ToList());
        }

        /// <summary>
        /// Collects the inner exceptions of every faulted node; returns an empty aggregate when
        /// none faulted.
        /// </summary>
        /// <summary>
        /// Runs all nodes like RunAllTasks, telling started and finished with the node's name and
        /// the time (Unix milliseconds).
        /// </summary>
        public Task RunAllTasksWithActions(System.Action<string, long> started, System.Action<string, long> finished)
        {
            foreach (var node in Nodes)
            {
                node.Started += n => started(n.NodeData.Name, System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                node.Finished += n => finished(n.NodeData.Name, System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            }

            return RunAllTasks();
        }

        public System.AggregateException GetAggregateException()
        {
            List<System.Exception> exceptions = new List<System.Exception>();
            foreach (TaskNode taskNode in Nodes)
            {
                try
                {
                    Task faulted = taskNode.Task;
                    if (faulted.IsFaulted) exceptions.AddRange(faulted.Exception.InnerExceptions);
                }
                catch (System.Exception e)
                {
                    exceptions.Add(e);
                }
            }
            return new System.AggregateException(exceptions);
        }
    }
}
